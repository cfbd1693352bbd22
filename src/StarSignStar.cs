/*
 * A star that registers itself in the StarSign's per-hole lists while it overlaps a hole trigger.
 * When any hole trigger exits, it removes itself from every hole the StarSign reports for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StarSignStar : MonoBehaviour
{
    public StarSign Script = null;
    public SpriteRenderer SR = null;

    public int numHole = 0;

    public void Init()
    {
        SR = GetComponent<SpriteRenderer>();
        SR.enabled = false;
        numHole = -1;

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        DoCollider(collision.name);
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        DoCollider(collision.name);
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        EndCollider(collision.name);
    }

    private void DoCollider(string _name)
    {
        // Hole triggers are named "Trigger_<index>", so "Trigger_3" records hole 3 and adds this
        // star to that list once.
        string[] arr = _name.Split(new char[] { '_' });

        if (arr[0] == "Trigger")
        {
            numHole = Convert.ToInt32(arr[1]);

            if (!Script.infoStarInHoles[numHole].Contains(this))
                Script.infoStarInHoles[numHole].Add(this);
        }
    }
    private void EndCollider(string _name)
    {
        string[] arr = _name.Split(new char[] { '_' });

        if (arr[0] == "Trigger")
        {
            List<int> holeNum = Script.GetInfoHole(this);

            if (holeNum.Count > 0)
            {
                for (int i = 0; i < holeNum.Count; ++i)
                {
                    if (Script.infoStarInHoles[holeNum[i]].Contains(this))
                        Script.infoStarInHoles[holeNum[i]].Remove(this);
                }
            }


            // -1 marks the star as being in no hole, the same state Init sets.
            numHole = -1;
        }
    }
}
