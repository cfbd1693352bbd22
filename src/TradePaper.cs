/*
 * A drag-and-drop pin minigame in which clicking a "Pin_Btn" button spawns a 1000 or 100 pin,
 * dragging it onto a trade object attaches it, and clicking a placed pin detaches it.
 * GetClickedObject parses the clicked collider's name into currentEvent, and OnClickStart branches
 * on that event. OnDrag moves the held pin, and OnClickEnd either hands the pin to the trade
 * object named by its tradeObject string or destroys it. Update polls input and then completes the
 * minigame once every TradeObject reports a correct answer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TradePaper : MinigameBase
{
    /// <summary>
    /// Chosen by GetClickedObject from the collider name and kept until the next hit, since nothing
    /// resets it to None.
    /// </summary>
    enum InputEvent
    {
        Initialize,
        CreatePin1000,
        CreatePin100,
        DragPin,
        RemovePin1000,
        RemovePin100,
        None
    }

    [Header("TradePaper")]
    [SerializeField] GameObject prefabPin_1000;
    [SerializeField] GameObject prefabPin_100;
    [SerializeField] Transform parentPin;

    [SerializeField] TradeObject[] objs;

    /// <summary>
    /// Keyed by each TradeObject's GameObject name, which is the string a TradePin stores in its
    /// tradeObject field.
    /// </summary>
    public Dictionary<string, TradeObject> tradeObject;

    /// <summary>
    /// Fixed world positions where new pins appear before being dragged.
    /// </summary>
    private Vector3 posPin_1000 = new Vector3(1.85f, 2.25f, 0);
    private Vector3 posPin_100 = new Vector3(3.86f, 2.25f, 0);

    private InputEvent currentEvent = InputEvent.None;

    private void Awake() {

        tradeObject = new Dictionary<string, TradeObject>();

        // Dictionary.Add throws on a duplicate key, so every TradeObject in objs needs a distinct
        // GameObject name.
        for (int i = 0; i < objs.Length; i++) {
            tradeObject.Add(objs[i].gameObject.name, objs[i]);
        }
    }

    private void Update() {

        if (IsDone) return;

        HandleInput();

        // Runs after input each frame, so a drop that completes the last answer finishes the game
        // on that same frame.
        if (CheckingCompleteMinigame()) {
            CompleteMinigame();
        }

    }

    protected override void OnClickStart() {
        target = GetClickedObject(Input.mousePosition);

        if (target == null) return;

        switch (currentEvent) {

            // The reset button re-initializes every trade object and returns without starting a
            // drag.
            case InputEvent.Initialize:

                foreach (KeyValuePair<string, TradeObject> obj in tradeObject) {
                    obj.Value.Initialize();
                }
                return;

            case InputEvent.CreatePin1000:

                // The spawned pin replaces the button as target, so the rest of the method drags
                // the new pin instead of the button.
                target = Instantiate(prefabPin_1000, posPin_1000, Quaternion.identity, parentPin);
                break;

            case InputEvent.CreatePin100:

                target = Instantiate(prefabPin_100, posPin_100, Quaternion.identity, parentPin);
                break;

            case InputEvent.RemovePin1000:

            // Both remove cases fall through to the same code, which detaches the pin from the
            // trade object its tradeObject names and returns, so no drag starts.
            case InputEvent.RemovePin100:

                TradePin script = target.GetComponent<TradePin>();
                tradeObject[script.tradeObject].ReMovePin(script);

                return;
        }

        // Only reached by the create cases.
        target.GetComponent<TradePin>().IsDraging = true;

        oriPos = target.transform.position;
        // The depth is the negated camera z, i.e. the distance to the z = 0 plane for a camera on
        // the negative z axis, and offset keeps the pin from jumping to the cursor when the drag
        // starts.
        offset = oriPos - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
        mouseState = true;
    
    }


    protected override void OnDrag() {

        if (!mouseState || target == null) return;

        var pos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z);

        curPos = Camera.main.ScreenToWorldPoint(pos) + offset;

        target.transform.position = curPos;

    }

    protected override void OnClickEnd() {

        TradePin script = target.GetComponent<TradePin>();

        // An empty tradeObject means the pin was dropped away from any trade object, so it is
        // destroyed rather than attached.
        if (script.tradeObject != string.Empty) {

            tradeObject[script.tradeObject].AddPin(script);

            script.IsDraging = false;
            
            PlayGameEFX("SetPin");
        }
        else {
            Destroy(target);
        }

        mouseState = false;

    }

    /// <summary>
    /// With an empty dictionary the loop never runs and this returns true.
    /// </summary>
    protected override bool CheckingCompleteMinigame() {

        if (IsDone) return false;

        foreach (KeyValuePair<string, TradeObject> obj in tradeObject) {
            if (!obj.Value.CheckingAnswer()) {
                return false;
            }
        }

        return true;

    }

    protected override GameObject GetClickedObject(Vector3 mousePos) {

        target = null;

        Vector3 mPos = sceneCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, -sceneCam.transform.position.z));

        RaycastHit2D[] hits = Physics2D.RaycastAll(mPos, Vector2.zero, 0.0f);

        foreach (RaycastHit2D hit in hits) {

            // Names are read as underscore-separated parts: "Btn..." resets, "Pin_Btn_1000"
            // creates a 1000 pin, any other "Pin_Btn_x" creates a 100 pin, "Pin_1000..." removes a
            // 1000 pin, and any other "Pin_..." removes a 100 pin. A "Pin" name needs a second
            // part, and a "Pin_Btn" name needs a third.
            var hitName = hit.collider.name.Split('_');

            if (hitName[0] == "Btn") {

                target = hit.collider.gameObject;
                currentEvent = InputEvent.Initialize;
                break;

            } else if (hitName[0] == "Pin") {

                if (hitName[1] == "Btn") {

                    if (hitName[2] == "1000") {
                        target = hit.collider.gameObject;
                        currentEvent = InputEvent.CreatePin1000;
                        break;
                    }
                    else {
                        target = hit.collider.gameObject;
                        currentEvent = InputEvent.CreatePin100;
                        break;
                    }

                } else {

                    if (hitName[1] == "1000") {
                        target = hit.collider.gameObject;
                        currentEvent = InputEvent.RemovePin1000;
                        break;
                    }
                    else {
                        target = hit.collider.gameObject;
                        currentEvent = InputEvent.RemovePin100;
                        break;
                    }

                }

            }


        }

        return target;

    }

}
