/*
 * A slot expecting one family member. It snaps a placed tombstone to its anchor transform and
 * compares that tombstone's family with Base; both getters need a tombstone already set.
 */
using UnityEngine;

public class ObjTombstoneBase : MonoBehaviour
{
    public TombStone.Family Base;
    public Transform transTombstone;
    public ObjTombstone currentTombStone;

    public void SetCurrentTombStone(ObjTombstone current)
    {
        currentTombStone = current;
        currentTombStone.SetPosition(transTombstone.position);
    }

    public string GetCurrentTombStone()
    {
        return currentTombStone.tombStone.ToString();
    }

    public bool CheckingCorret()
    {
        return Base == currentTombStone.tombStone;
    }



}
