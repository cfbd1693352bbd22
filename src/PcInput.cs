/*
 * Feeds the left mouse button into GameInput: a press records the start and the UI flag; while
 * input is enabled, holding drags and releasing ends the gesture.
 */
using UnityEngine;

/// <summary>
/// Mouse테스트 환경 인게임 조작계 Class
/// </summary>
public class PcInput : GameInput {
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CheckingEventSystem();
            InputStart(Input.mousePosition);
        }
        if(inputEnable == false)
            return;

        if (Input.GetMouseButton(0))
        {
            InputUpdate(Input.mousePosition);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            InputEnd(Input.mousePosition);
        }
    }
}
