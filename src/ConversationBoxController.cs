/*
 * Shows a chain of dialogue lines with character portraits. DisplayDialogueBox follows NextIndex
 * links in the Dialog table from a starting key until "end", and caches each line's text, speaker
 * and portraits in curDialogueSet. DisplayConversation renders one cached entry. ClickThis either
 * finishes the current typing effect or advances curIndex, and closes the box after the last
 * entry. Init must run first, because it fills the position-to-Image map and fetches the script
 * manager that every lookup uses. Closing the box restores in-game input and lets the multi-action
 * chain continue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ConversationBoxController : MonoBehaviour
{
    public enum CharPosType
    {
        Left,
        LeftCenter,
        Center,
        RightCenter,
        Right,
        None
    }

    public enum EmotionType
    {
        None = 0,
        Default,
        Smile,
        Angry,
        Surprise,
        Disappointment,
        Confusion,
        Tired
    }

    /// <summary>
    /// Resolves one portrait by building the sprite key "&lt;name&gt;_&lt;emotion&gt;". For
    /// example, the name "Hero" with the emotion "Smile" asks the sprite sheet for "Hero_Smile". An
    /// empty name gives an empty position and a null sprite.
    /// </summary>
    public class CharacterImage
    {
        public string characterName;       // 이미지는 있는데, 해당 캐릭터 이름을 반환
        public string position;             // 캐릭터 이미지 위치
        public Sprite characterImage;       // 캐릭터 이미지

        public CharacterImage(string pos, string charater, string emotion)
        {
            if (charater != string.Empty)
            {
                this.position = pos;
                string spriteStr = string.Format("{0}_{1}", charater, emotion);
                this.characterName = charater;
                this.characterImage = SpriteSheetManager.instance.GetCharSpriteByName(spriteStr);
            }
            else
            {
                this.characterName = string.Empty;
                this.position = string.Empty;
                this.characterImage = null;
            }
        }
    }

    /// <summary>
    /// One cached dialogue line. imgCharaters is null when the optional argument is left out, but
    /// LoadConversation always passes a list, which may be empty.
    /// </summary>
    public class ConversationData
    {
        public string curIndex;
        public string nextIndex;
        public string characterName;
        public List<CharacterImage> imgCharaters;
        public string txtDialogue;                   // 출력할 대사

        public ConversationData(string curindex, string nextindex, string dialogue, List<CharacterImage> charaters = null, string charname = "")
        {
            this.curIndex = curindex;
            this.nextIndex = nextindex;
            this.characterName = charname;
            this.imgCharaters = charaters;
            this.txtDialogue = dialogue;
        }
    }

    /* ----------------------------------- */
    private GameScriptManager GSM;
    private DialogueBoxManager DBM;

    private string CurrentLanguage
    {
        get
        {
            return Core.instance.option.CurrentLanguage();
        }
    }

    [SerializeField]
    public GameObject nameBox;
    public Text nameText;               // 대화 상대 이름 텍스트
    [SerializeField]
    public Text dialogueText;           // 대사 텍스트
    public Button dialogueButton;       // Dialogue Box 입력 Button
    public Button skipButton;           // 대화 스킵 Button

    // 캐릭터 이미지
    private Dictionary<string, Image> posCharacterImage;
    [Header("Position For Character Image")]
    public Image Left;                  // { 캐릭터 여러명이 나오는 경우에 대비하여, 5군데에 이미지를 하나씩 놓는다.
    public Image LeftCenter;            //   해당 이미지들을 각각 Inspector 창에서 놓을 위치를 연결시킴. }
    public Image Center;                //
    public Image RightCenter;           //
    public Image Right;                 //

    [Header("Position For Talking Character Image")]
    public Image T_Left;              // { 대화하는 캐릭터만 강조하도록 효과를 줌
    public Image T_LeftCenter;        // { 기존 캐릭터 이미지는 Scale을 축소, 대화 캐릭터를 기존 캐릭터보다 더 크게 보이도록 함.
    public Image T_Center;            //
    public Image T_RightCenter;       //
    public Image T_Right;             //

    private List<ConversationData> curDialogueSet = new List<ConversationData>();
    /// <summary>
    /// -1 means no dialogue is showing. DisplayDialogueBox sets it to 0, and UndisplayDialogue sets
    /// it back to -1.
    /// </summary>
    private int curIndex = -1;


    /* ------------------------------------------------------------------ */

    private void InitPosCharacterImage()
    {
        // Dictionary.Add throws on a duplicate key, so this must run once per fresh dictionary.
        // Init creates a new dictionary right before calling it.
        posCharacterImage.Add("Left", Left);
        posCharacterImage.Add("LeftCenter", LeftCenter);
        posCharacterImage.Add("Center", Center);
        posCharacterImage.Add("RightCenter", RightCenter);
        posCharacterImage.Add("Right", Right);

        posCharacterImage.Add("T_Left", T_Left);
        posCharacterImage.Add("T_LeftCenter", T_LeftCenter);
        posCharacterImage.Add("T_Center", T_Center);
        posCharacterImage.Add("T_RightCenter", T_RightCenter);
        posCharacterImage.Add("T_Right", T_Right);
    }

    private void SetOffPosCharacterImgae()
    {
        // Hides every slot, plain and T_, so portraits from the previous line never stay on
        // screen.
        foreach (var image in posCharacterImage.Values)
        {
            image.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// If the position key is missing, it only logs; the out variable is then null and null is
    /// returned. This happens, for example, with the empty position of a CharacterImage built from
    /// an empty name.
    /// </summary>
    private Image SetPosCharacterImage(CharacterImage charImage)
    {
        Image image;

        if (posCharacterImage.TryGetValue(charImage.position, out image))
        {
            image.sprite = charImage.characterImage;
            // SetNativeSize resizes the Image to the sprite's own pixel size, so each portrait
            // keeps its drawn proportions.
            image.SetNativeSize();
            image.gameObject.SetActive(true);
        }
        else
        {
            Debug.LogError("캐릭터 위치를 찾을 수 없습니다.");
        }

        return image;
    }

    private List<CharacterImage> GetCharacterPosInfo(string index)
    {
        List<CharacterImage> charImageList = new List<CharacterImage>();
        // Walks the five real positions, Left (0) through Right (4), and never reaches None.
        for (int i = (int)CharPosType.Left; i <= (int)CharPosType.Right; i++)
        {
            // Column names are a prefix plus a suffix. For example, position 1 reads
            // "LC_Character" and then "LC_Emotion".
            string charNameStr = GSM.GetValue<Dialog, string>(index, PosEnumToString(i) + "Character");

            if (charNameStr != string.Empty)
            {
                string emotionStr = GSM.GetValue<Dialog, string>(index, PosEnumToString(i) + "Emotion");

                // A portrait whose name equals the line's CharacterName goes to the T_ slot, for
                // example "T_LeftCenter", which is the emphasized speaker image.
                if (charNameStr == GSM.GetValue<Dialog, string>(index, "CharacterName"))
                {
                    charImageList.Add(new CharacterImage("T_" + PosEnumToFullString(i), charNameStr, emotionStr));
                }
                else
                {
                    charImageList.Add(new CharacterImage(PosEnumToFullString(i), charNameStr, emotionStr));
                }
            }
        }

        return charImageList;
    }

    /// <summary>
    /// These prefixes select table columns. PosEnumToFullString gives the Image dictionary keys
    /// instead.
    /// </summary>
    private string PosEnumToString(int pos)
    {
        switch (pos)
        {
            case (int)CharPosType.Left:
                return "LL_";
            case (int)CharPosType.LeftCenter:
                return "LC_";
            case (int)CharPosType.Center:
                return "C_";
            case (int)CharPosType.RightCenter:
                return "RC_";
            case (int)CharPosType.Right:
                return "RR_";
            default:
                Debug.LogError("Check Again the Character Pos int value");
                return string.Empty;
        }
    }

    private string PosEnumToFullString(int pos)
    {
        switch (pos)
        {
            case (int)CharPosType.Left:
                return "Left";
            case (int)CharPosType.LeftCenter:
                return "LeftCenter";
            case (int)CharPosType.Center:
                return "Center";
            case (int)CharPosType.RightCenter:
                return "RightCenter";
            case (int)CharPosType.Right:
                return "Right";
            default:
                Debug.LogError("Check Again the Character Pos value");
                return string.Empty;
        }
    }


    /* ------------------------------------------------------------------ */

    public void Init()
    {
        GSM = Core.instance.GSM;
        DBM = DialogueBoxManager.instance;

        posCharacterImage = new Dictionary<string, Image>();
        InitPosCharacterImage();
        curDialogueSet = new List<ConversationData>();
    }

    /// <summary>
    /// 캐릭터와 대화하는 대사 로드 - curIndex에 있는 값으로 대화 리스트 갱신하고 불러오기
    /// </summary>
    private void LoadConversation(string curIndex)
    {
        // Cleared first so a new conversation never appends to the previous one.
        curDialogueSet.Clear();

        // The walk stops only at a NextIndex equal to "end" in any letter case. A missing
        // NextIndex comes back as null from GetValue, and ToLower then throws.
        while (curIndex.ToLower() != "end")
        {
            var curData = new ConversationData(
                    curIndex,
                    GSM.GetValue<Dialog, string>(curIndex, "NextIndex"),             // next 인덱스 값
                    GSM.GetValue<Dialog, string>(curIndex, CurrentLanguage),         // 해당 인덱스의 대사 텍스트
                    GetCharacterPosInfo(curIndex),                         // 해당 인덱스의 캐릭터 이미지들
                    GSM.GetValue<Dialog, string>(curIndex, "CharacterName")          // 대화의 주인공
                );

            curDialogueSet.Add(curData);
            // NextIndex is read twice per entry: once for ConversationData and once here to move
            // the walk forward.
            curIndex = GSM.GetValue<Dialog, string>(curIndex, "NextIndex");
        }
    }
    private void DisplayConversation(int index)
    {
        // An empty speaker hides the name box. Otherwise the speaker key is looked up in NameText
        // under the current language column.
        if (curDialogueSet[index].characterName == string.Empty)
        {
            nameBox.SetActive(false);
        }
        else
        {
            nameText.text = GSM.GetValue<NameText, string>(curDialogueSet[index].characterName, CurrentLanguage);
            nameBox.SetActive(true);
        }

        SetOffPosCharacterImgae();

        for (int i = 0; i < curDialogueSet[index].imgCharaters.Count; i++)
        {
            SetPosCharacterImage(curDialogueSet[index].imgCharaters[i]);
        }

        // Starts the typing effect with a 0.01 speed argument. ClickThis checks this same Text to
        // decide whether a click only skips the typing.
        TypeTextComponentUtility.TypeText(dialogueText, curDialogueSet[index].txtDialogue, 0.01f);

        // CheckingActiveSkipButton returns true, so this branch shows the skip button on every
        // line.
        if (CheckingActiveSkipButton())
        {
            skipButton.gameObject.SetActive(true);
        }
        else
        {
            skipButton.gameObject.SetActive(false);
        }
    }

    public void ClickThis()
    {
        // A click while the text is still typing only completes the text; it does not advance to
        // the next line.
        if (TypeTextComponentUtility.IsSkippable(dialogueText))
        {
            TypeTextComponentUtility.SkipTypeText(dialogueText);
            return;
        }

        // Arguments : curIndex = 현재 보고있는 대사 Index, nextIndex = 다음 인덱스

        if (curIndex >= curDialogueSet.Count - 1)
        {
            UndisplayDialogue();
            return;
        }

        DisplayConversation(++curIndex);
    }
    /// <summary>
    /// Resets curIndex and the cache so the next DisplayDialogueBox starts clean. It then hides the
    /// box, signals HRManager that the multi-action chain may progress, and re-enables in-game
    /// picking and input.
    /// </summary>
    public void UndisplayDialogue()
    {
        curIndex = -1;
        curDialogueSet.Clear();
        DBM.SetDialogueBox(false, DialogueBoxType.none);
        HRManager.instance.MakeMultiactionProgressable();
        Core.instance.input.InGamePickingSet(true);
        Core.instance.input.InGameInputSet(true);
    }

    public void DisplayDialogueBox(string Index)
    {
        // Index로 ~부터 ~까지 캐릭터와 대화하는 대사 불러오기. curDialogueSet 초기화하면서 불러옴!!!
        LoadConversation(Index);
        // The start key must not be "end": the list would then be empty and index 0 would be out
        // of range.
        curIndex = 0;
        DisplayConversation(curIndex);
    }

    private bool CheckingActiveSkipButton()
    {
        return true;
    }
}
