/*
 * Sizes a RectTransform to fit a grid of cells: each axis is count × cell size plus (count − 1)
 * gaps. For example, 3 columns of 252 with spacing 10 give 776.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ContentSizeHandler : MonoBehaviour
{
    protected RectTransform trans;

    public float cellWidth = 252f;
    public float cellHeight = 373f;

    public float spacingWidth;
    public float spacingHeight;

    public int cellHoriCount;
    public int cellVerCount;

    public Sprite[] images = new Sprite[10];
    public string[] names = new string[10];

    public GameObject prefabObject;
    public Transform parent;

    public virtual void Init()
    {
        trans = this.GetComponent<RectTransform>();
        // trans must be set before SetContentSize can apply anything, so Init has to run first.
        SetContentSize();
    }

    public void SetCellCount(int HoriCount = 0, int VerCount = 0)
    {
        // Only stores the counts. The size changes on the next SetContentSize.
        cellHoriCount = HoriCount;
        cellVerCount = VerCount;
    }

    protected virtual void SetContentSize()
    {
        if (trans == null)
        {
            return;
        }

        // A count of zero gives zero size and no negative spacing term.
        trans.sizeDelta
            = new Vector2(cellHoriCount * cellWidth + (cellHoriCount == 0 ? 0 : cellHoriCount - 1) * spacingWidth,
                cellVerCount * cellHeight + (cellVerCount == 0 ? 0 : cellVerCount - 1) * spacingHeight);
    }
}
