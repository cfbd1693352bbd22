/*
 * Has the player pick four flowers and press a completion button, succeeding when the chosen set
 * matches answer in any order. Clicking an object named "Flower_<key>" toggles <key> in userAnswer
 * and redraws the arrows whose GameObject names equal the selected keys. Update shows the button
 * only while four keys are chosen. A wrong submission clears the selection and may fire failEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlowerShop : MinigameBase
{
    public List<string> userAnswer;
    [Header("FlowerShop")]
    public List<string> answer = new List<string>();
    private Dictionary<string, GameObject> FlowerArrow = new Dictionary<string, GameObject>();

    public GameObject[] arrows;
    public GameObject UIButton;
    public GameObject UIButtonComplete;

    public string failEvent;

    void Start()
    {
        // Arrows are looked up by their GameObject name, so each name must match a flower key and
        // be unique, or Add throws.
        FlowerArrow.Clear();

        for (int i = 0; i < arrows.Length; i++)
        {
            FlowerArrow.Add(arrows[i].name, arrows[i]);
        }
        
        Init();
    }

    void Init()
    {
        userAnswer = new List<string>();
        // Sorting answer here lets CheckingCompleteMinigame sort userAnswer and compare position
        // by position, so picks "B","A" match an answer of "A","B".
        answer.Sort();
    }

    void Update()
    {
        if (IsDone)
            return;

        HandleInput();

        bool isStateAble = userAnswer.Count > 3;
        UIButtonComplete.SetActive(isStateAble);
    }

    protected override void HandleInput()
    {
        if (Input.GetMouseButtonDown(0) && mouseState == false)
        {
            OnClickStart();
        }
        else if (Input.GetMouseButtonUp(0) && mouseState == true)
        {
            OnClickEnd();
        }
    }

    protected override void OnClickStart()
    {
        if (!Core.instance.input.pickingEnable)
            return;

        target = GetClickedObject(Input.mousePosition);
        mouseState = true;

        if (target == null)
            return;

        string[] strs= target.name.Split('_');

        if (strs[0] == "Flower")
        {
            Info("info_" + target.name);

            if (userAnswer.Contains(strs[1]))
            {
                userAnswer.Remove(strs[1]);
            }
            else
            {
                // With four keys held, a fifth flower is refused, though its info message has
                // already been shown.
                if (userAnswer.Count > 3)
                    return;
                userAnswer.Add(strs[1]);
            }

            DisplayArrows();
        }
        if (strs[0] == "ButtonComplete")
        {
            if (CheckingCompleteMinigame() == true)
            {
                CompleteMinigame();
            }
            else
            {
                Init();
                DisplayArrows();

                // An empty failEvent skips the failure action.
                if (failEvent != string.Empty)
                    HR.MEI.PlayMutiAction(failEvent, string.Empty);
            }
        }
    }

    private void DisplayArrows()
    {
        for (int i = 0; i < arrows.Length; i++)
        {
            arrows[i].SetActive(false);
        }

        for (int i = 0; i < userAnswer.Count; i++)
        {
            FlowerArrow[userAnswer[i]].SetActive(true);
        }
    }

    protected override bool CheckingCompleteMinigame()
    {
        if (IsDone)
            return false;

        userAnswer.Sort();

        if (userAnswer.Count != answer.Count)
            return false;

        for (int i = 0; i < answer.Count; i++)
        {
            if (!userAnswer[i].Equals(answer[i]))
            {
                return false;
            }
        }

        return true;
    }
}
