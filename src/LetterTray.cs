/*
 * Letter-sorting minigame: letters are dragged into drawers, and the game completes when each
 * letter is in a drawer whose stamp and postage match its own. Update checks the answer first and
 * then runs MinigameBase.HandleInput, which calls the click and drag overrides here. A dropped
 * letter goes into the drawer its own triggers recorded. The reset button scatters every letter
 * onto the table again.
 */
using UnityEngine;

public class LetterTray : MinigameBase
{
    public enum Stamp
    {
        Cat,
        Bird,
        Fish
    }

    public enum Postage
    {
        Red, 
        Orange,
        Yellow, 
        Green, 
        Blue,
        Navy,
        Purple
    }

    [Header("LetterTray")]
    public LetterTrayLetter[] Letters;

    public Transform LetterParent;
    public MovingObject movingObject;


    void Awake()
    {
        // Letters are placed before the first Update checks the answer.
        Init();
    }

    void Update()
    {
        if (IsDone) return;
        // Checked each frame before input. Once IsDone is set, both the check and HandleInput
        // stop.
        if(CheckingAnswer() && !IsDone)
        {
            CompleteMinigame();
        }

        HandleInput();
    }

    protected override void OnClickStart()
    {
        // Uses this class's GetClickedObject, which returns the reset button first and otherwise
        // the topmost letter.
        target = GetClickedObject(Input.mousePosition);

        if (target == null) return;
        if (target.name == "CH1_ResetBtn")
        {
            // Clearing target while mouseState stays false means the button release never reaches
            // OnClickEnd.
            Init();
            target = null;
            return;
        }
        // oriPos is where a dropped letter returns to if it is not placed.
        oriPos = target.transform.position;

        // Keeps the grab point under the cursor. A depth of minus the camera z projects onto the z
        // = 0 plane for a camera placed at negative z.
        offset = oriPos - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
        LetterTrayLetter letter = target.GetComponent<LetterTrayLetter>();
        // A letter taken out of a drawer shows its big sprites while it is dragged.
        if (letter.Parent != null)
        {
            //여기서 이미 꽂힌 상태였으면 Isempty = true로 변경
            letter.LetterSmall.SetActive(false);
            letter.LetterBig.SetActive(true);
            letter.Parent.IsEmpty = true;
        }
        letter.IsDraging = true;

        mouseState = true;
    }

    protected override void OnDrag()
    {
        if (mouseState == false || target == null) return;

        var mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z);
        curPos = Camera.main.ScreenToWorldPoint(mousePos) + offset;

        target.transform.position = curPos;
    }

    protected override void OnClickEnd()
    {
        LetterTrayLetter letter = target.GetComponent<LetterTrayLetter>();
        
        // The letter goes in only if the drawer under it is empty. The Parent set here is what
        // CheckCorrectParent reads.
        if (letter.IsOnDrawer == true && letter.Drawer.IsEmpty == true)
        {
            PlayGameEFX("CH1_InsertLetter");
            letter.Parent = letter.Drawer;
            target.transform.SetParent(letter.Parent.transform);
            movingObject.ActionMove(target.transform, Vector3.zero, true);
            letter.LetterBig.SetActive(false);
            letter.LetterSmall.SetActive(true);
            letter.Parent.IsEmpty = false;
        }
        else
        {
            // Otherwise the letter animates back to oriPos. If it came from a drawer, that drawer
            // is marked full again and the small sprite comes back.
            if (letter.Parent != null)
            {
                letter.Parent.IsEmpty = false;
                letter.LetterBig.SetActive(false);
                letter.LetterSmall.SetActive(true);
            }
            movingObject.ActionMove(target.transform, oriPos, false);
            
        }
        letter.IsDraging = false;

        mouseState = false;
    }


    protected override GameObject GetClickedObject(Vector3 mousePos)
    {
        target = null;
        Vector3 mP = sceneCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, -sceneCam.transform.position.z));
        RaycastHit2D[] hits = Physics2D.RaycastAll(mP, Vector2.zero, 0f);
        // Only letters with sortNum above 0 can be picked, and the highest sortNum under the
        // cursor wins. Init gives 20, 30 and so on, matching the drawing order.
        int maxNum = 0;
        foreach (RaycastHit2D h in hits)
        {
            // The reset button takes priority over any letter at the same point.
            if (h.collider.name == "CH1_ResetBtn")
            {
                target = h.collider.gameObject;
                return target;
            }
            if (!h.collider.CompareTag("Letter"))
                continue;
            LetterTrayLetter letter = h.collider.GetComponent<LetterTrayLetter>();
            if (letter.sortNum > maxNum)
            {
                target = h.collider.gameObject;
                maxNum = letter.sortNum;
            }
        }
        return target;
    }

    bool CheckingAnswer()
    {
        for(int i = 0; i < Letters.Length; i ++)
        {
            // An empty Letters array counts as solved.
            if (Letters[i].CheckCorrectParent() == false) return false;
        }
        return true;
    }

    void Init()
    {
        for (int i = 0; i < Letters.Length; i++)
        {
            SetPosOnTable(Letters[i].transform);
            // Sort orders step by 10 from 20, leaving room for each letter's +1 and +2 layers:
            // letter 0 gets 20 and letter 1 gets 30.
            Letters[i].Init(10 * (i + 2));
            Letters[i].transform.SetParent(LetterParent);
        }
    }

    void SetPosOnTable(Transform trans)
    {
        var pos = new Vector3();
        // Picks a random spot on the table with x in [-4.5, 4.5], y in [-3, -2.3] and z at 0.
        pos.x = Random.Range(-4.5f, 4.5f);
        pos.y = Random.Range(-3f, -2.3f);
        trans.position = pos;
    }
}
