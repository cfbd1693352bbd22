/*
 * Runs a 3×3 magic-square puzzle in which nine pots each carry numFlower, and dropping a pot on
 * another slot swaps the two. FlowerPot is indexed by the grid slot a pot occupies, read row by
 * row, and ChangePosition keeps it aligned with PotPos. A press picks the topmost pot or the
 * city-map item and records the grab offset, and dragging moves the pot. A release swaps the pot
 * into the slot under it or sends it back, then checks that every row, column and diagonal sums to
 * 15.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlowerMagicSquare : MinigameBase
{
    [Header("Flower Magic Square")]
    public GameObject DrawerClose;
    public Transform[] PotPos;

    public FlowerMagicSquarePot[] flowerPot;
    /// <summary>
    /// A copy of flowerPot whose order changes with each swap, while the inspector array keeps its
    /// original order.
    /// </summary>
    private List<FlowerMagicSquarePot> FlowerPot;

    private Vector3 OriginPotPos;
    private Vector3 MovePotPos;

    public MovingObject movingObject;

    void Awake()
    {
        Init();
    }

    void Update()
    {
        HandleInput();
    }

    void Init()
    {
        FlowerPot = new List<FlowerMagicSquarePot>();

        for (int i = 0; i < flowerPot.Length; i++)
        {
            flowerPot[i].Init(movingObject);
            FlowerPot.Add(flowerPot[i]);
        }

        DrawerClose.SetActive(true);
    }

    protected override bool CheckingCompleteMinigame()
    {
        // The !IsDone term stops a square that is already solved from completing the minigame
        // again on a later drop.
        return (CheckingMagicSquare() && !IsDone);
    }

    protected override void OnClickStart()
    {
        if (!Core.instance.input.pickingEnable)
            return;

        target = GetClickedObject(Input.mousePosition);
        if (target == null)
            return;

        PlayGameEFX("CH3_StoneMove");
        FlowerMagicSquarePot script = target.GetComponent<FlowerMagicSquarePot>();
        // The city map item has no pot.
        if (script != null)
            script.OnDragStart();

        oriPos = target.transform.position;
        offset = oriPos - sceneCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -sceneCam.transform.position.z));
        mouseState = true;
    }

    protected override void OnDrag()
    {
        if (!mouseState)
            return;

        if (target.name == "Item_CityMap")
            return;

        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -sceneCam.transform.position.z);
        curPos = sceneCam.ScreenToWorldPoint(mousePos) + offset;
        target.transform.localPosition = curPos;
    }

    protected override void OnClickEnd()
    {
        // targetPotIndex stays -1 for the city-map item, which has no FlowerMagicSquarePot.
        // finalMovePos stays -1 when the drop point is near no slot. Either case sends the object
        // back to oriPos.
        int targetPotIndex = -1;
        int finalMovePos = -1;
        
        FlowerMagicSquarePot targetScript = target.GetComponent<FlowerMagicSquarePot>();

        for (int i = 0; i < FlowerPot.Count; i++)
        {
            if (FlowerPot[i] == targetScript)
                targetPotIndex = i;
        }

        finalMovePos = CalculateMovePos(target.transform.position);
        if (targetPotIndex != -1 && finalMovePos != -1)
        {
            ChangePosition(targetPotIndex, finalMovePos); 

            if (CheckingCompleteMinigame() == true)
            {
                CompleteMinigame();
            }
        }
        else
        {
            movingObject.ActionMove(target.transform, oriPos, false);
        }

        if (targetScript != null)
            targetScript.OnDragEnd();
        PlayGameEFX("CH3_StoneDown");
        mouseState = false;
    }

    protected override GameObject GetClickedObject(Vector3 mousePos)
    {
        target = null;

        Vector3 mouseWorldPos = sceneCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, -sceneCam.transform.position.z));

        RaycastHit2D[] hits;
        hits = Physics2D.RaycastAll(mouseWorldPos, Vector2.zero, 0);

        // Among overlapping pots the one with the highest currentOrder wins; pots with orders 2
        // and 5 under the cursor give the order-5 pot. The city map ends the search at once.
        int currentOrder = -1;
        foreach (var item in hits)
        {
            if (item.collider.name == "Item_CityMap")
            {
                target = item.collider.gameObject;
                break;
            }

            FlowerMagicSquarePot targetScript = item.collider.GetComponent<FlowerMagicSquarePot>();

            if (targetScript.currentOrder > currentOrder)
            {
                target = item.collider.gameObject;
                currentOrder = targetScript.currentOrder;
            }
        }

        return target;
    }

    private bool CheckingMagicSquare()
    {
        // Rows use i = 0, 3, 6 (slots 0–2, 3–5, 6–8). The next loop checks the columns (0,3,6),
        // (1,4,7) and (2,5,8), then the two diagonals.
        for (int i = 0; i < 9; i = i + 3)
        {
            if (FlowerPot[i].numFlower + FlowerPot[i + 1].numFlower + FlowerPot[i + 2].numFlower != 15)
                return false;
        }

        for (int i = 0; i < 3; i++)
        {
            if (FlowerPot[i].numFlower + FlowerPot[i + 3].numFlower + FlowerPot[i + 6].numFlower != 15)
                return false;
        }

        if (FlowerPot[0].numFlower + FlowerPot[4].numFlower + FlowerPot[8].numFlower != 15)
            return false;

        if (FlowerPot[2].numFlower + FlowerPot[4].numFlower + FlowerPot[6].numFlower != 15)
            return false;

        return true;
    }

    private int CalculateMovePos(Vector3 pos)
    {
        int posIndex = -1;

        for (int i = 0; i < PotPos.Length; i++)
        {
            if (CheckingConflict(pos, PotPos[i].position) == true)
            {
                posIndex = i;
                break;
            }
        }

        return posIndex;
    }

    private bool CheckingConflict(Vector3 pos, Vector3 comparePos)
    {
        // Each test is open on both sides. For a slot at (1, 2), a drop at (1.3, 2.4) matches,
        // while one at (1.5, 2) misses on x.
        float conflictRange = 0.5f;

        bool xCheck = comparePos.x - conflictRange < pos.x && pos.x < comparePos.x + conflictRange;
        bool yCheck = comparePos.y - conflictRange < pos.y && pos.y < comparePos.y + conflictRange;

        return xCheck && yCheck;
    }

    private void ChangePosition(int pot, int final)
    {
        // Swapping pot 2 with slot 5: pot 2 takes pot 5's sort order and PotPos[5], pot 5 takes
        // pot 2's order and PotPos[2], and the list entries trade places.
        int potOrder = FlowerPot[pot].currentOrder;
        int finalOrder = FlowerPot[final].currentOrder;

        FlowerPot[pot].SetBeforePos(finalOrder, PotPos[final].position);
        FlowerPot[final].SetBeforePos(potOrder, PotPos[pot].position);

        FlowerMagicSquarePot temp = FlowerPot[pot];
        FlowerPot[pot] = FlowerPot[final];
        FlowerPot[final] = temp;
    }
}
