/*
 * On start, shows an English caption on the assigned label when the current language option is
 * "Eng".
 */
using UnityEngine;

public class OfficeDoorLocallizer : MonoBehaviour
{
    public UnityEngine.UI.Text EarnedTotalTime;
    private void Start()
    {
        SetText();
    }

    private void SetText()
    {
        if (Core.instance.option.CurrentLanguage() == "Eng")
            EarnedTotalTime.text = "Earned Time";
    }

}
