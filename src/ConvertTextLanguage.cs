/*
 * Fills a set of UI texts with lines from the QuestList table in the current language, once per
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConvertTextLanguage : MonoBehaviour
{
    [System.Serializable]
    public class GameTextLanguage
    {
        public Text textBox;
        public string index;
    }

    public GameTextLanguage[] convertText;
    string currentLanguage;

    bool IsDone = false;

    GameScriptManager GSM { get { return Core.instance.GSM; } }

    void OnEnable()
    {
        if (!IsDone)
            StartCoroutine(Convert());
    }

    private IEnumerator Convert()
    {
        // Core and its tables must be ready before GSM is read. If the object is deactivated while
        // waiting, Unity stops the coroutine and IsDone stays false, so the next enable tries
        // again.
        yield return new WaitUntil(() => Core.instance != null);
        yield return new WaitUntil(() => Core.instance.GameStartReady);

        currentLanguage = Core.instance.option.CurrentLanguage();
        for (int i = 0; i < convertText.Length; i++)
        {
            convertText[i].textBox.text = GSM.GetValue<QuestList, string>(convertText[i].index, currentLanguage);
        }

        IsDone = true;
        yield break;
    }
}
