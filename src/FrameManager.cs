/*
 * Shows smoothed frame time and frames per second in the top-left corner.
 */
using UnityEngine;

public class FrameManager : MonoBehaviour {

    float deltaTime = 0.0f;

    void Update()
    {
        // Moves 10% towards each new frame time: an average of 0.016 s and a 0.026 s frame give
        // 0.017 s.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        // Text height is 2% of screen height in whole pixels: 1080 gives 21.
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
