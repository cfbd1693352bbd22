using UnityEngine;

public class CheatButton : MonoBehaviour
{
    public int NumTouch = 0;
    public int NumToGo;
    void Start()
    {
        
    }

    void Update()
    {
        // At 30 taps, once, clears the review flag, saves NumToGo as cleared and resets DonatedBuy.
        if (NumTouch == 30)
        {
            NumTouch++;
            PlayerPrefs.DeleteKey("ReviewGo");
            Debug.Log("CheatMod On!!!!!!!");
            Core.instance.SDM.SaveChapterClear(NumToGo);
            PlayerPrefs.DeleteKey("ReviewGo");
            Core.instance.user.DonatedBuy = false;
        }
    }

    public void ClickOn()
    {
        NumTouch++;
    }
}
