/*
 * Feeds the first touch into GameInput. When a touch begins, it records the UI-hit flag and the
 * start point. While input is enabled, moves drive the camera and lifting the finger ends the
 * gesture.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// MobileEnvironment 인게임 조작계 Class
/// </summary>
public class MobileInput : GameInput {
    private Touch touch;

    /// <summary>
    /// Raycast를 통한 Touch체크
    /// </summary>
    public override void CheckingEventSystem()
    {
        // touchUI becomes true when RaycastAll returns any hit at Input.mousePosition.
        PointerEventData ped = new PointerEventData(EventSystem.current);

        ped.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(ped, results);

        touchUI = results.Count > 0;
    }

    private void Update()
    {
        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                CheckingEventSystem();
                InputStart(touch.position);
            }
            
            // The start is recorded even while input is disabled, so enabling input later
            // continues from the last touch that began.
            if (inputEnable == false)
                return;

            if (touch.phase == TouchPhase.Moved)
            {
                InputUpdate(touch.position);
            }
            // A cancelled drag ends as a lifted one does; a cancelled tap picks nothing.
            else if (touch.phase == TouchPhase.Ended || (touch.phase == TouchPhase.Canceled && draging))
            {
                InputEnd(touch.position);
            }
        }
    }
}
