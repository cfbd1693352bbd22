/*
 * Sets six name labels to fixed English names when the current language is "Eng"; for any other
 * language the labels keep their existing text.
 */
using UnityEngine;
using UnityEngine.UI;
public class DanDeskLocallizer : MonoBehaviour
{
    public Text Eva;
    public Text Eva_2;
    public Text Bethel;
    public Text Molly;
    public Text Rothem;
    public Text Rothem2;

    void Start()
    {
        SetTexts();
    }

    void SetTexts()
    {
        if (Core.instance.option.CurrentLanguage() == "Eng")
        {
            Eva.text = "Eva";
            Eva_2.text = "Eva";
            Bethel.text = "Bethel";
            Molly.text = "Molly";
            Rothem.text = "Rothem";
            Rothem2.text = "Rothem";
        }
    }
}
