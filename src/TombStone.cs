/*
 * Runs a puzzle in which the player drags tombstones between bases. A press lifts and tilts a
 * stone, a release over another stone swaps the two between their bases, and a release anywhere
 * else glides the stone back to where the drag began. Bases are keyed by the name of their Base
 * value, and the puzzle completes when every base holds the stone whose tombStone name equals that
 * key.
 */
using System.Collections.Generic;
using UnityEngine;

public class TombStone : MinigameBase
{

    [Header("TombStone")]
    public ObjTombstoneBase[] Bases;
    public Dictionary<string, ObjTombstoneBase> TombStoneBase;
    public MovingObject movingObject;

    /// <summary>
    /// Applied on pick-up and undone on release, so a dropped stone ends at its starting rotation.
    /// </summary>
    Vector3 rotateValue = new Vector3(0, 0, -15);
    Vector3 unRotateValue = new Vector3(0, 0, 15);

    public enum Family {
        Father,
        Mother,
        FirstDaughter,
        SecondDaughter,
        Son
    }

    private void Start()
    {
        TombStoneBase = new Dictionary<string, ObjTombstoneBase>();
        for (int i = 0; i < Bases.Length; i++)
        {
            TombStoneBase.Add(Bases[i].Base.ToString(), Bases[i]);
        }
        SetBackBtnActive(false);
    }
    private void Update()
    {
        HandleInput();
    }

    protected override void HandleInput()
    {
        if (IsDone) return;
        if (Input.GetMouseButtonDown(0) && !mouseState)
        {
            OnClickStart();
        }
        else if (Input.GetMouseButtonUp(0) && mouseState)
        {
            OnClickEnd();
        }

        OnDrag();
    }
    protected override void OnClickStart()
    {

        // No new pick-up is allowed while a glide from movingObject is still running.
        if (!movingObject.CheckEnd()) return;

        target = GetClickedObject(Input.mousePosition);
        if (target == null || mouseState) return;
        if (target.name != "Tombstone")
        {
            target = null;
            return;
        }

        oriPos = target.transform.position;
        target.transform.Rotate(rotateValue);
        offset = oriPos - sceneCam.ScreenToWorldPoint(
                        new Vector3(Input.mousePosition.x,
                                    Input.mousePosition.y,
                                    -sceneCam.transform.position.z)
                                    );
        PlayGameEFX("CH3_StoneMove");

        ObjTombstone stone = target.GetComponent<ObjTombstone>();
        Info(stone.tombStone.ToString());
        // Order 10 draws the held stone above the others; release sets it back to 1.
        stone.SetOrderInLayer(10);
        stone.IsDraging = true;
        mouseState = true;
    }
    protected override void OnDrag()
    {
        if (!mouseState)
        {
            return;
        }

        var mousePos = new Vector3(Input.mousePosition.x,
                              Input.mousePosition.y,
                              -sceneCam.transform.position.z);

        curPos = sceneCam.ScreenToWorldPoint(mousePos) + offset;
        target.transform.localPosition = curPos;
    }
    protected override void OnClickEnd()
    {
        ObjTombstone stone = target.GetComponent<ObjTombstone>();
        target.transform.Rotate(unRotateValue);
        // currentCollision is the stone this one is over at release; that stone's base and this
        // stone's base trade stones.
        if (stone.currentCollision != null)
        {
            ChangeTombStones(TombStoneBase[FindStoneBase(stone)], TombStoneBase[FindStoneBase(stone.currentCollision)]);
            PlayGameEFX("CH3_StoneDown");
            stone.SetOrderInLayer(1);
            if (CheckingCompleteMinigame())
            {
                CompleteMinigame();
                return;
            }
        }
        else
        {
            stone.SetOrderInLayer(1);
            movingObject.ActionMove(target.transform, oriPos, false);
        }
        stone.IsDraging = false;
        mouseState = false;
        target = null;
    }
    void ChangeTombStones(ObjTombstoneBase Base, ObjTombstoneBase newBase)
    {
        // Swaps through a temporary: if base A holds X and B holds Y, afterwards A holds Y and B
        // holds X.
        ObjTombstone temp = Base.currentTombStone;
        Base.SetCurrentTombStone(newBase.currentTombStone);
        newBase.SetCurrentTombStone(temp);
    }

    protected override bool CheckingCompleteMinigame()
    {
        // Returns false at the first base whose key differs from its stone's name.
        foreach (KeyValuePair<string, ObjTombstoneBase> b in TombStoneBase)
        {
            //답과 틀림
            if (b.Key != b.Value.currentTombStone.tombStone.ToString()) return false;
        }
        return true;
    }
    /// <summary>
    /// Finds the base that currently holds the stone and returns that base's key.
    /// </summary>
    string FindStoneBase(ObjTombstone stone)
    {
        foreach (KeyValuePair<string, ObjTombstoneBase> b in TombStoneBase)
        {
            ObjTombstoneBase stoneBase = b.Value;
            if (stoneBase.currentTombStone == stone)
            {
                return stoneBase.Base.ToString();
            }
        }
        return string.Empty;
    }
}
