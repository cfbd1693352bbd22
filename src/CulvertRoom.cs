/*
 * Turns door clicks in one culvert room into a request to the Culvert script for the floor and
 * room next to this one.
 */
using UnityEngine;

public class CulvertRoom : MonoBehaviour
{
    public Camera sceneCam;
    public GameObject camPivot;

    Culvert Script;

    [Range(0, 4)]
    public int floor;
    [Range(0, 4)]
    public int room;

    /// <summary>
    /// Must run before any door click, because every click handler calls through Script.
    /// </summary>
    public void Init(Culvert script)
    {
        Script = script;
    }

    public void OnClickBtnLeftDoor()
    {
        // The new index is passed as is, so the left door of room 0 requests room -1; the Range
        // attributes only limit inspector values.
        int newRoom = room - 1;
        Script.SetCurrentRoom(floor, newRoom);
    }

    public void OnClickBtnCenterDoor()
    {
        int newFloor = floor + 1;
        Script.SetCurrentRoom(newFloor, room);
    }

    public void OnClickBtnRightDoor()
    {
        int newRoom = room + 1;
        Script.SetCurrentRoom(floor, newRoom);
    }

    public void OnClickBtnBackDoor()
    {
        int newFloor = floor - 1;
        Script.SetCurrentRoom(newFloor, room);
    }
}
