/*
 * Reads this constellation's number from its object name and initializes each of its stars.
 */
using UnityEngine;

public class Constellation : MonoBehaviour
{
    public StarSignStar[] star;

    private int numConstellation;

    public void Init()
    {
        // The part after the first underscore must parse as an integer, so a name like X_3 gives
        // 3.
        numConstellation = System.Convert.ToInt32(this.gameObject.name.Split('_')[1]);
        for (int i = 0; i < star.Length; i++)
            star[i].Init();
    }
}
