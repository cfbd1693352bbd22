/*
 * Runs a shelf-sorting minigame in which books are dragged sideways. While a drag lasts, the book
 * list is re-sorted each frame by horizontal position and laid out edge to edge, so neighbouring
 * books slide aside. On release the dragged object drops back onto the shelf line. The puzzle is
 * complete when the list order matches answerBooks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BookShelf : MinigameBase
{
    [Header("BookShelf")]
    public List<ShelfMiniBook> Books;    
    [SerializeField] private ShelfMiniBook[] startBooks;
    [SerializeField] private ShelfMiniBook[] answerBooks;

    public GameObject highlight;
    void Awake()
    {
        Init();
    }

    void Update()
    {
        if (IsDone) return;
        HandleInput();
    }

    #region Init
    /// <summary>
    /// The working list starts in startBooks order, each book is initialised, and the books are
    /// then laid out from that order.
    /// </summary>
    void Init()
    {
        Books = new List<ShelfMiniBook>();
        Books.AddRange(startBooks);
        for (int i = 0; i < Books.Count; i++)
        {
            Books[i].Init();
        }
        ArrangementBooks();
    }

    #endregion

    #region MouseManager
    /// <summary>
    /// Stores the gap between the object and the cursor's world point, so the grab point stays
    /// under the cursor while dragging.
    /// </summary>
    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);
        if (target == null)
            return;
        oriPos = target.transform.position;
        offset = oriPos - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
        mouseState = true;
    }
    
    protected override void OnDrag()
    {
        if (mouseState == false)
            return;
        if (target == null)
            return;

        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z);
        curPos = Camera.main.ScreenToWorldPoint(mousePos) + offset;

        target.transform.position = curPos;

        // Each drag frame re-sorts by the new positions and then re-lays the row, which snaps x
        // back into slots while y follows the cursor.
        SortBooks();
        ArrangementBooks();
    }

    protected override void OnClickEnd()
    {
        // Drops the released object back to local y 0, the shelf line.
        target.transform.localPosition = new Vector3(target.transform.localPosition.x, 0, 0);

        if(CheckingCompleteMinigame())
        {
            CompleteMinigame();
        }

        mouseState = false;
    }
    #endregion

    void SortBooks()
    {
        // Sorts in descending order, so the rightmost book comes first in the list.
        Books.Sort((a, b) =>
        {
            return b.centerPoint.position.x.CompareTo(a.centerPoint.position.x);
        });
    }

    /// <summary>
    /// The first book sits at local x 0 and each later one moves left by the previous book's width:
    /// widths 1, 2 and 1 give x = 0, -1 and -3.
    /// </summary>
    void ArrangementBooks()
    {
        float x = 0f;       //처음 책의 중앙 위치
        for (int i = 0; i < Books.Count; i++)
        {
            Books[i].transform.localPosition = new Vector3(x, Books[i].transform.localPosition.y, 0);
            x -= Books[i].width;
        }
    }

    protected override bool CheckingCompleteMinigame()
    {        
        // Compares the books in order, so the same books in a different order still fail.
        return answerBooks.SequenceEqual(Books.ToArray());
    }

    protected override void CompleteMinigame()
    {
        // The IsDone guard makes completion, saving and AfterAction run only once.
        if (IsDone) return;
        IsDone = true;
        highlight.SetActive(true);
        AutoSave(this.gameObject.name);
        AfterAction();
    }
}
