/*
 * Runs a digit combination lock: each frame, unless finished, Update compares the dialled digits
 * with answerNum, completes the minigame on a match, handles clicks and then redraws every digit
 * into the line texts. Clicks on objects named UpBtn_n or DownBtn_n step digit n up or down with
 * wraparound. Subclasses hook in through Init, DisplayNumToText, CheckingAnswer and
 * CompleteMinigame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NumberLock : MinigameBase
{
    /// <summary>
    /// answerNum is read from its lowest digit up: with 1234, displayNum[0] must be 4 and
    /// displayNum[3] must be 1.
    /// </summary>
    [Header("NumberLock")]

    public short answerNum = 1234;
    
    /// <summary>
    /// Sets the length of displayNum, and line needs at least this many Text entries.
    /// </summary>
    public int totalDigit = 4;

    short[] displayNum;


    public Text[] line;

    void Awake()
    {
        Init();
    }

    protected virtual void Init()
    {
        displayNum = new short[totalDigit];
    }

    protected virtual void DisplayNumToText(short[] num)
    {
        for(int i=0; i< totalDigit; i++)
        {
            line[i].text = num[i].ToString();
        }
    }

    protected void Update()
    {
        if (IsDone) return;

        if(CheckingAnswer())
        {
            CompleteMinigame();
        }

        HandleInput();

        DisplayNumToText(displayNum);
    }

    protected virtual bool CheckingAnswer()
    {
        if (IsDone) return false;
        
        short temp = answerNum;
        // Each pass takes the last decimal digit of temp: 1234 gives 4, then 123 gives 3, and so
        // on. A full match plays the lock sound once per call.
        for(int i = 0; i < totalDigit; ++i)
        {
            if (displayNum[i] != (temp % 10))
            {
                return false;
            }

            temp /= 10;
        }

        PlayGameEFX("NumberLock");

        return true;
    }

    protected override void HandleInput()
    {
        if (Input.GetMouseButtonDown(0) && !mouseState)
        {            
            OnClickStart();
        }
        else if(Input.GetMouseButtonUp(0) && mouseState)
        {            
            OnClickEnd();
        }        
    }
    
    protected override void OnClickEnd()
    {
        if (null != target)
        {
            string[] nameParts = target.name.Split('_');

            // The number after the underscore is the digit slot, so UpBtn_2 changes displayNum[2].
            // A name without that part makes the index or the conversion throw.
            int index = Convert.ToInt32(nameParts[1]);
                                    
            // 자번호 클릭 시를 체크함.
            if (nameParts[0] == "UpBtn")
            {
                PlayGameEFX("NumberChange");

                // Up wraps 9 to 0 and down wraps 0 to 9, which keeps every digit in 0..9.
                if (displayNum[index] != 9)
                {
                    ++displayNum[index];

                }
                else
                {
                    displayNum[index] = 0;
                }
            }
            else if(nameParts[0] == "DownBtn")
            {
                PlayGameEFX("NumberChange");

                if (displayNum[index] != 0)
                {
                    --displayNum[index];
                }
                else
                {
                    displayNum[index] = 9;
                }
            }
        }

        mouseState = false;
    }
}
