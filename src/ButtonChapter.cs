/*
 * Drives one button in the chapter select list. Init takes the chapter's name and picture from the
 * handler's arrays and marks the chapter locked, playable or completed relative to
 * completedChapter. A click on a playable chapter then goes one of several ways: chapters above 7
 * open the lobby's construction notice, any chapter other than the next one to clear plays without
 * autosave, and the next chapter either offers Continue or New when matching autosave data exists
 * or starts new. Each play path sets the autosave mode and sound output before loading the scene.
 * Chapter 7 without DonatedBuy opens the donate panel instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonChapter : MonoBehaviour
{
    SelectChapterContentSizeHandler SCCSH;

    [SerializeField]
    GameObject chapterCompleteImage;
    [SerializeField]
    Image chapterImage;
    [SerializeField]
    Image chapterTemplet;
    [SerializeField]
    Text chapterNum;
    [SerializeField]
    Text chapterName;
    [SerializeField]
    Button chapterButton;

    int curChapter;
    bool IsActivated;
    bool IsCompleted;

    AutoSaveManager ASM
    {
        get { return Core.instance.ASM; }
    }

    public void Init(SelectChapterContentSizeHandler handler, int chapterNumber, int completedChapter)
    {
        SCCSH = handler;

        curChapter = chapterNumber;
        chapterNum.text = SetStrChapternumber(curChapter);
        // handler.names is indexed by chapter number for every button, including chapters above 7,
        // which skip the image lookup below.
        chapterName.text = handler.names[curChapter];

        if (CheckingOnConstruct() == false)
        {
            chapterImage.sprite = handler.images[curChapter];
        }

        // With completedChapter 3, chapters 0 to 3 are completed and activated, chapter 4 is
        // activated only, and chapter 5 and above are locked.
        IsActivated = curChapter <= completedChapter + 1;
        IsCompleted = curChapter <= completedChapter;

        SetChapterState();
    }

    void SetChapterState()
    {
        // Locked chapters get a gray frame and a blacked-out picture. LoadChapter ignores clicks
        // on them.
        if (!IsActivated)
        {
            chapterTemplet.color = Color.gray;
            chapterImage.color = Color.black;
        }
        if (IsCompleted)
        {
            chapterCompleteImage.SetActive(true);
        }
        else
        {
            chapterCompleteImage.SetActive(false);
        }
    }

    string SetStrChapternumber(int chapterNum)
    {
        // Chapter 6 is labelled "Final Chapter" and chapter 7 "Hidden Room". Every other number
        // becomes "Chapter n", for example "Chapter 3".
        string str = chapterNum == 6 ? "5-1" : chapterNum.ToString();

        if (chapterNum == 6)
        {
            str = "Final Chapter";
            return str;
        }
        if (chapterNum == 7)
        {
            str = "Hidden Room";
            return str;
        }

        return "Chapter " + str;
    }

    public void LoadChapter()
    {
        if (!IsActivated) return;

        if (CheckingOnConstruct())
        {
            LobbyUI LUI = LobbyUI.instance;
            LUI.OnClickBtnConstruction();
            return;
        }

        // Replaying an already cleared chapter never uses autosave. Only the chapter right after
        // CurrentChapterClear can continue or start saved progress.
        if(CheckingSelectChapterToClear() == false)
        {
            PlayNoAutoSave();
            return;
        }

        if (CheckingHaveData() == true)
        {
            //////////////////////////////게임이어하기
            LobbyUI LUI = LobbyUI.instance;
            // The Continue and New buttons are shared by all chapter buttons, so old listeners are
            // removed first. Otherwise an earlier chapter's handler would also run.
            LUI.btnContinue.onClick.RemoveAllListeners();
            LUI.btnContinue.onClick.AddListener(() => PlayContinue());
            LUI.btnNew.onClick.RemoveAllListeners();
            LUI.btnNew.onClick.AddListener(() => PlayNew());
            LUI.UIContinueOrNew.SetActive(true);
        }
        else  //NoData
        {
            //// New자동저장업데이트
            PlayNew();
        }
    }

    bool CheckingSelectChapterToClear()
    {
        // Compares against the user's clear progress held by Core, not the completedChapter value
        // passed to Init.
        return curChapter == (Core.instance.user.CurrentChapterClear + 1);
    }
    bool CheckingHaveData()
    {
        // Continuing is offered only when a save exists, belongs to this chapter and has at least
        // one routeData entry.
        if (ASM.Data.IsExistData)
        {
            if(ASM.Data.currentChapter == curChapter)
            {
                if (ASM.Data.routeData.Count == 0)
                {
                    return false;
                }
                else return true;
            }
            else //next chapter or canceled!
            {
                return false;
            }
        }
        else //null
        {
            return false;
        }
    }

    void PlayNoAutoSave()
    {
        // Turns autosave off before loading, so this play leaves the stored autosave data alone.
        ASM.OnAutoSave(false);
        SoundManager.instance.SetOutput(curChapter);

        if ( curChapter != 0 )
        {
            // Hidden Room requires DonatedBuy. Without it, the donate panel opens and no scene
            // loads.
            if( curChapter == 7 && Core.instance.user.DonatedBuy == false)
            {
                LobbyUI.instance.DonatePanel.SetActive(true);
            }
            else
            {
                if (Core.instance.user.CurrentRemoveAD)
                    LoadSceneManager.instance.LoadChapter(curChapter);
                else
                    LoadSceneManager.instance.LoadChapter(curChapter);
            }
        }
        else
        {
            LoadSceneManager.instance.LoadChapter(curChapter);
        }
    }

    void PlayContinue()
    {
        // Autosave is switched on and started before the scene loads the existing data through
        // LoadChapterContinue.
        ASM.OnAutoSave(true);
        ASM.StartAutoSave();
        SoundManager.instance.SetOutput(curChapter);

        if (curChapter != 0)
        {
            if (curChapter == 7 && Core.instance.user.DonatedBuy == false)
            {
                LobbyUI.instance.DonatePanel.SetActive(true);
            }
            else
            {
                if (Core.instance.user.CurrentRemoveAD)
                    LoadSceneManager.instance.LoadChapterContinue(curChapter);
                else
                    LoadSceneManager.instance.LoadChapterContinue(curChapter);
            }
        }
        else
        {
            LoadSceneManager.instance.LoadChapterContinue(curChapter);
        }
    }
    void PlayNew()
    {
        ASM.OnAutoSave(true);
        // Fresh data for this chapter is created before autosave starts, so the old save for this
        // slot is replaced rather than resumed.
        ASM.CreateNewData(curChapter);
        ASM.StartAutoSave();
        SoundManager.instance.SetOutput(curChapter);

        if (curChapter != 0)
        {
            if (curChapter == 7 && Core.instance.user.DonatedBuy == false)
            {
                LobbyUI.instance.DonatePanel.SetActive(true);
            }
            else
            {
                if (Core.instance.user.CurrentRemoveAD)
                    LoadSceneManager.instance.LoadChapter(curChapter);
                else
                    LoadSceneManager.instance.LoadChapter(curChapter);
            }
        }
        else
        {
            LoadSceneManager.instance.LoadChapter(curChapter);
        }
    }

    bool CheckingOnConstruct()
    {
        return curChapter > 7;
    }
}
