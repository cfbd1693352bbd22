/*
 * A board in a linked chain that holds its nails, with currentNail pointing at the nail to hammer
 * next. The step logic assumes four nails per board.
 */
using UnityEngine;

public class OfficeDoorWoodBoard : MonoBehaviour
{
    public OfficeDoorWoodBoard BeforeWood = null;
    public OfficeDoorWoodBoard NextWood = null;
    public OfficeDoorNail[] WoodBoardNails = null;
    public Transform tr = null;
    public int currentNail = 0;

    private void Awake()
    {
        tr = GetComponent<Transform>();

        currentNail = 0;
    }

    public void InitializeCurrentNail()
    {

        // Picks the nail with the smallest non-negative world x, i.e. the first nail at or to the
        // right of x = 0. If none qualifies, currentNail keeps its value.
        float minDistance = 100000;
        for(int i = 0; i < WoodBoardNails.Length; i++)
        {
            if(WoodBoardNails[i].transform.position.x >= 0)
            {
                if(minDistance > Mathf.Abs(WoodBoardNails[i].transform.position.x))
                {
                    minDistance = Mathf.Abs(WoodBoardNails[i].transform.position.x);
                    currentNail = i;
                }
            }
        }
    }

    public void InitializeCurrentNailZero()
    {
        currentNail = 0;
    }

    public OfficeDoorNail GetCurrentNail()
    {
        return WoodBoardNails[currentNail];
    }

    public bool SetCurrentNailToNext()
    {
        // Moving past index 3 wraps to 0 and returns true: from 3, the index becomes 4, resets to
        // 0, and the wrap is reported.
        bool change = (++currentNail) > 3;

        if (change)
        {
            currentNail = 0;
        }

        return change;
    }

}
