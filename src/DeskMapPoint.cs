/*
 * Stores a grid row and column in its TrainDeskMap.Point and hides its object on Init.
 */
using UnityEngine;

public class DeskMapPoint : MonoBehaviour
{
    public Transform trans;
    public GameObject obj;

    public TrainDeskMap.Point point;

    public void Init(int x, int y)
    {
        point.row = x;
        point.column = y;
        this.obj.SetActive(false);
    }
}
