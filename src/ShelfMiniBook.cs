/*
 * Init places the centre marker half the book's width to the left; a width of 2 gives x -1.
 */
using UnityEngine;

public class ShelfMiniBook : MonoBehaviour
{
    public float width = 0;
    public Transform centerPoint = null;

    public void Init()
    {
        centerPoint.localPosition = Vector3.left * width * 0.5f;
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
