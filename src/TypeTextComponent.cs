using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types a line into the Text on the same object, one character every speed seconds. Skipping
/// shows the whole line at once; either way OnComplete is called once the line is complete.
/// </summary>
public class TypeTextComponent : MonoBehaviour
{
    public delegate void OnComplete();

    Text label;
    string fullText = string.Empty;
    float speed;
    float elapsed;
    bool typing;
    OnComplete onComplete;

    public void SetText(string text, float speed)
    {
        label = GetComponent<Text>();
        fullText = text;
        this.speed = speed;
        elapsed = 0f;
        typing = true;
        label.text = string.Empty;
    }

    public void SetOnComplete(OnComplete complete)
    {
        onComplete = complete;
    }

    public bool IsSkippable()
    {
        return typing;
    }

    public void SkipTypeText()
    {
        if (typing)
            Complete();
    }

    void Update()
    {
        if (!typing)
            return;

        elapsed += Time.deltaTime;
        int count = Mathf.Min(fullText.Length, (int)(elapsed / speed));
        label.text = fullText.Substring(0, count);
        if (count >= fullText.Length)
            Complete();
    }

    void Complete()
    {
        typing = false;
        label.text = fullText;
        if (onComplete != null)
            onComplete();
    }
}
