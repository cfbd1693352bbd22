/*
 * Holds the placement flag that PicturePuzzleCheck sets and the target name it compares against,
 * and lets callers change the sprite's draw order.
 */
using UnityEngine;

public class PicturePuzzleFrame : MonoBehaviour
{
    public bool IsCorrectPos = false;
    public string target;
    SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public bool CheckingCorrectPos()
    {
        return IsCorrectPos;
    }

    public void SetSortingOrder(int order)
    {
        spriteRenderer.sortingOrder = order;
    }
}
