/*
 * Shows the combo multiplier as a power of two, with Combo 3 giving "x8", then destroys itself
 * after half a second.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfficeDoorEffect : MonoBehaviour
{
    public Text textMultiple;

    public void EffectResult(int Combo = 0)
    {          
        if(textMultiple != null )
        {
            textMultiple.text = string.Format("x{0}", Mathf.Pow(2, Combo));
        }
        Destroy(gameObject, 0.5f);
    }
}
