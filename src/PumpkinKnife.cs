/*
 * Plays a knife slice: the knife jumps to the first point, moves through the rest at 5 units per
 * second, then flags ActionDone and hides itself.
 */
using System.Collections;
using UnityEngine;

public class PumpkinKnife : MonoBehaviour
{
    public Vector3[] position = new Vector3[6];

    private bool ActionDone = false;
    public bool IsActing = false;

    public void Action()
    {
        transform.localPosition = position[0];
        gameObject.SetActive(true);
        ActionDone = false;

        StartCoroutine(MoveKnife());
    }

    IEnumerator MoveKnife()
    {
        IsActing = true;

        for (int i = 1; i < position.Length; i++)
        {
            while (!transform.localPosition.Equals(position[i]))
            {
                // MoveTowards returns the target exactly once it is within reach, so the equality
                // test ends each leg.
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, position[i], 5 * Time.deltaTime);

                yield return null;
            }
        }

        ActionDone = true;
        gameObject.SetActive(false);
    }

    public bool CheckingActionDone()
    {
        return ActionDone;
    }
}
