/*
 * Shows an open book as a minigame. It loads the cover sprite for the named book and counts how
 * many page spreads exist by probing text keys. On each page change it fills the left and right
 * Text components with localized text for the current spread. It then rebuilds the image objects
 * placed on that spread, destroying the previous spread's images first. Clicks on btn_Left and
 * btn_Right move ReadIndex within 0 to ReadIndexMax-1, and the main InGameUI button stays hidden
 * while this object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BookReading : MinigameBase
{
    /// <summary>
    /// Book key. It builds the cover path "Sprites/BookCover/Book_&lt;name&gt;" and the text keys
    /// "HDHD_&lt;name&gt;_Right_&lt;n&gt;" and "_Left_&lt;n&gt;". Start passes the inspector value
    /// to Init.
    /// </summary>
    public string NameOfBook = string.Empty;
    /// <summary>
    /// ReadIndex is the zero-based spread shown. ReadIndexMax is the spread count found by
    /// SetMaxIndex, so valid indexes run from 0 to ReadIndexMax-1.
    /// </summary>
    public int ReadIndex = 0;
    public int ReadIndexMax = 0;
    public Text RightText;
    public Text LeftText;
    
    public GameObject Profile;

    public SpriteRenderer BookCover_R;
    public SpriteRenderer BookCover_L;

    public List<BookContentSprite> bookConentSpriteLIst = new List<BookContentSprite>();

    //페이지 내부 오브젝트
    public GameObject Page_Right;
    public GameObject Page_Left;
    public GameObject Prefab_Image;
    /// <summary>
    /// Holds every image instantiated for the current spread, so ClearDumpCspriteObject can destroy
    /// them before the next spread is drawn.
    /// </summary>
    public List<GameObject> ImageObjectDump = new List<GameObject>();
    void Update()
    {
        HandleInput();
    }
    void OnEnable()
    {
        InGameUI.instance.SetActiveMainButton(false);
    }

    void OnDisable()
    {
        InGameUI.instance.SetActiveMainButton(true);
    }

    void Start()
    {
        Init(NameOfBook);
    }
    /// <summary>
    /// Only objects named exactly btn_Left or btn_Right turn pages; any other hit object is
    /// ignored.
    /// </summary>
    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);
        if (target == null)
            return;
        if (target.name == "btn_Left")
        {
            target = null;
            OnClikcLeftButton();
            return;
        }
        if (target.name == "btn_Right")
        {
            target = null;
            OnClikcRightButton();
            return;
        }

    }
    /// <summary>
    /// Both cover halves get the same sprite. SyncWithReadIndex rebuilds the content list itself,
    /// so the first spread's images appear even though InitBookConent runs after it here.
    /// </summary>
    void Init(string bookName)
    {
        NameOfBook = bookName;

        BookCover_R.sprite = Resources.Load<Sprite>("Sprites/BookCover/Book_"+ NameOfBook);
        BookCover_L.sprite = Resources.Load<Sprite>("Sprites/BookCover/Book_"+ NameOfBook);
        SetMaxIndex();
        SyncWithReadIndex();
        InitBookConent(bookName);
    }
    /// <summary>
    /// Replaces the list on every call with the hard-coded images for the given book. An unlisted
    /// name leaves the list empty, so no images appear. Every entry has Index 0 and sits on the
    /// left page, so images show only on the first spread. "Medulin" gets two overlapping images,
    /// and the second is mirrored.
    /// </summary>
    void InitBookConent(string bookName)
    {
        bookConentSpriteLIst = new List<BookContentSprite>();
        switch (bookName)
        {
            case "Dan":
                bookConentSpriteLIst.Add(new BookContentSprite() { Height = 420, Width = 325, PosX = 0, PosY = 0, Index = 0, IsRightPage = false, SpritePath = "Sprites/BookImage/DanRosinski" });
                break;
            case "Boseniak":
                bookConentSpriteLIst.Add(new BookContentSprite() { Height = 420, Width = 325, PosX = 0, PosY = 0, Index = 0, IsRightPage = false, SpritePath = "Sprites/BookImage/Boseniak" });
                break;
            case "Diane":
                bookConentSpriteLIst.Add(new BookContentSprite() { Height = 420, Width = 325, PosX = 0, PosY = 0, Index = 0, IsRightPage = false, SpritePath = "Sprites/BookImage/Diane" });
                break;
            case "Fredric":
                bookConentSpriteLIst.Add(new BookContentSprite() { Height = 420, Width = 325, PosX = 0, PosY = 0, Index = 0, IsRightPage = false, SpritePath = "Sprites/BookImage/Frederic" });
                break;
            case "Haideulihi":
                bookConentSpriteLIst.Add(new BookContentSprite() { Height = 420, Width = 325, PosX = 0, PosY = 0, Index = 0, IsRightPage = false, SpritePath = "Sprites/BookImage/haideulihi" });
                break;
            case "Hilde":
                bookConentSpriteLIst.Add(new BookContentSprite() { Height = 420, Width = 325, PosX = 0, PosY = 0, Index = 0, IsRightPage = false, SpritePath = "Sprites/BookImage/Hilde" });
                break;
            case "Lesner":
                bookConentSpriteLIst.Add(new BookContentSprite() { Height = 420, Width = 325, PosX = 0, PosY = 0, Index = 0, IsRightPage = false, SpritePath = "Sprites/BookImage/Lesner" });
                break;
            case "Medulin":
                bookConentSpriteLIst.Add(new BookContentSprite() { Height = 420, Width = 325, PosX = 39, PosY = 0, Index = 0, IsRightPage = false, SpritePath = "Sprites/BookImage/Evanop" });
                bookConentSpriteLIst.Add(new BookContentSprite() { Height = 331, Width = 325, PosX = -12, PosY = -44.2f, Index = 0, IsRightPage = false, SpritePath = "Sprites/BookImage/Medulin", IsXFlipped = true });
                break;
            case "Mueller":
                bookConentSpriteLIst.Add(new BookContentSprite() { Height = 420, Width = 325, PosX = 0, PosY = 0, Index = 0, IsRightPage = false, SpritePath = "Sprites/BookImage/Mueller" });
                break;
        }

    }
    /// <summary>
    /// Counts spreads by checking "HDHD_&lt;name&gt;_Right_0", "_1" and so on until KeyCheck
    /// returns false. If keys _Right_0 to _Right_2 exist, value stops at 3. Only right-page keys
    /// are counted, and a book with none gets 0.
    /// </summary>
    void SetMaxIndex()
    {
        bool cont = true;
        int value = 0;
        while (cont)
        {
            string name_R_ = "HDHD_" + NameOfBook + "_Right_" + value;

            if (Core.instance.GSM.KeyCheck<GameText>(name_R_) == false)
            {
                cont = false;
            }
            else
            {
                value += 1;
            }
        }
        ReadIndexMax = value;
    }

    /// <summary>
    /// Advances unless already on the last spread: with ReadIndexMax 3, index 2 stays 2. With
    /// ReadIndexMax 0 the test 0 &lt; -1 fails, so the index stays 0. The page is redrawn even when
    /// the index does not change.
    /// </summary>
    public void OnClikcRightButton()
    {
        Debug.Log("hihihihih");
        if (ReadIndex < ReadIndexMax - 1)
        {
            ReadIndex += 1;
        }
        SyncWithReadIndex();
    }

    public void OnClikcLeftButton()
    {
        if (ReadIndex > 0)
        {
            ReadIndex -= 1;
        }
        SyncWithReadIndex();
    }
    /// <summary>
    /// Fetches both pages' text in the current language for the same index, then redraws the images
    /// for that index.
    /// </summary>
    void SyncWithReadIndex()
    {
        string name_R = "HDHD_" + NameOfBook + "_Right_" + ReadIndex;
        string name_L = "HDHD_" + NameOfBook + "_Left_" + ReadIndex;
        RightText.text = Core.instance.GSM.GetValue<GameText, string>(name_R, Core.instance.option.CurrentLanguage());
        LeftText.text = Core.instance.GSM.GetValue<GameText, string>(name_L, Core.instance.option.CurrentLanguage());
        InitBookConent(NameOfBook);
        SyncWithContentImage();
    }
    void SyncWithContentImage()
    {
        List<BookContentSprite> list = GetContentSprite(ReadIndex);
        ClearDumpCspriteObject();
        foreach (var itme in list)
        {
            MakeContentSpriteObject(itme);
        }
    }

    /// <summary>
    /// Walks backwards so that RemoveAt never shifts an entry that has not been visited yet.
    /// </summary>
    void ClearDumpCspriteObject()
    {
        for (int i = ImageObjectDump.Count - 1; i >= 0; i--)
        {
            Destroy(ImageObjectDump[i]);
            ImageObjectDump.RemoveAt(i);
        }
    }

    /// <summary>
    /// The entry's page side picks the parent. Position and size come from the entry; the mirrored
    /// Medulin image sits at (-12, -44.2) with size 325x331.
    /// </summary>
    void MakeContentSpriteObject(BookContentSprite cSprite)
    {
        GameObject image;
        if (cSprite.IsRightPage)
        {
            image = Instantiate(Prefab_Image, Page_Right.transform);
        }
        else
        {
            image = Instantiate(Prefab_Image, Page_Left.transform);
        }

        image.GetComponent<RectTransform>().anchoredPosition = new Vector2(cSprite.PosX, cSprite.PosY);
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(cSprite.Width, cSprite.Height);
        ImageObjectDump.Add(image);

        if(cSprite.IsXFlipped)
        {
            // Negating the local x scale mirrors the image horizontally around its pivot.
            image.GetComponent<RectTransform>().localScale = new Vector3( - image.GetComponent<RectTransform>().localScale.x, image.GetComponent<RectTransform>().localScale.y, image.GetComponent<RectTransform>().localScale.z);

        }

        image.GetComponent<Image>().sprite = Resources.Load<Sprite>(cSprite.SpritePath);
    }

    /// <summary>
    /// Returns a new list of the entries whose Index matches the spread; it is empty when none
    /// match.
    /// </summary>
    List<BookContentSprite> GetContentSprite(int Index)
    {
        List<BookContentSprite> list = new List<BookContentSprite>();

        foreach (BookContentSprite cs in bookConentSpriteLIst)
        {
            if (cs.Index == Index)
            {
                list.Add(cs);
            }
        }

        return list;
    }
}

/// <summary>
/// One image on a page: the spread index, which page, the Resources path, the anchored position,
/// the size, and a horizontal mirror flag.
/// </summary>
[System.Serializable]
public class BookContentSprite
{
    public int Index;
    public bool IsRightPage;
    public string SpritePath;
    public float PosX;
    public float PosY;
    public float Width;
    public float Height;
    public bool IsXFlipped;
}
