/*
 * Draggable letter that uses 2D triggers to note which drawer it is over while dragged, and
 * reports whether the drawer it was put in matches its stamp and postage. Drawer is the drawer
 * under it. Parent is the drawer LetterTray placed it in.
 */
using UnityEngine;

public class LetterTrayLetter : MonoBehaviour
{
    public SpriteRenderer LetterBigLetter;
    public SpriteRenderer LetterBigStamp;
    public SpriteRenderer LetterBigPostage;

    public GameObject LetterBig;
    public GameObject LetterSmall;

    public LetterTray.Stamp stamp;
    public LetterTray.Postage postage;

    public LetterTrayDrawer Drawer;
    public LetterTrayDrawer Parent;

    public int sortNum;

    public bool IsDraging;
    public bool IsOnDrawer;

    public void Init(int sort)
    {
        LetterSmall.SetActive(false);
        LetterBig.SetActive(true);
        // The three sprites take sort, sort+1 and sort+2, so postage draws over stamp over letter.
        // For example, sort 20 gives 20, 21 and 22.
        LetterBigLetter.sortingOrder = sort;
        LetterBigStamp.sortingOrder = sort + 1;
        LetterBigPostage.sortingOrder = sort + 2;
        sortNum = sort;
        // Frees the previous drawer before forgetting it, so a reset leaves no drawer marked full.
        if (Parent != null)
        {
            Parent.IsEmpty = true;
        }
        Drawer = null;
        Parent = null;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (IsDraging == false) return;
        LetterTrayDrawer drawer = other.GetComponent<LetterTrayDrawer>();
        if (drawer != null)
        {
            IsOnDrawer = true;
            Drawer = drawer;
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        // Once the drag has ended, any stay callback clears the drawer link.
        if (IsDraging == false)
        {
            IsOnDrawer = false;
            Drawer = null;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Leaving the drawer it picked up drops the link, so a letter let go away from it does not
        // go in.
        if (other.GetComponent<LetterTrayDrawer>() == Drawer)
        {
            IsOnDrawer = false;
            Drawer = null;
        }
    }

    public bool CheckCorrectParent()
    {
        if (Parent == null) return false;
        // Stamp and postage must both match.
        if (stamp == Parent.stamp && postage == Parent.postage) return true;
        return false;
    }
}
