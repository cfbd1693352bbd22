/*
 * Runs a chord puzzle. Clicking keys toggles their selection, and once as many keys are selected
 * as the answer holds, input pauses and the selection plays after half a second. Both lists are
 * compared after sorting by semitoneOffset, so click order does not matter. A match completes the
 * minigame one second later, and either way the keys and selection reset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class Piano : MinigameBase
{
    [Header("Piano")]
    public ObjPianoKey[] Keys;
    public List<ObjPianoKey> answer;
    /// <summary>
    /// False while a selection is waiting to play; Update ignores input during that time.
    /// </summary>
    bool wasPlay = true;

    public List<ObjPianoKey> selectedKeys;

    void Start()
    {
        Init();

        answer.Sort((a, b) => { return a.semitoneOffset.CompareTo(b.semitoneOffset); });
    }

    // Update is called once per frame
    void Update()
    {
        if (IsDone || !wasPlay) return;

        HandleInput();
    }

    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);

        if (target == null) return;

        ObjPianoKey key = target.GetComponent<ObjPianoKey>();
        key.ActKey();

        if (key.IsSelected)
            selectedKeys.Add(key);
        else
            selectedKeys.Remove(key);

        // Only the count is checked here; whether the keys are right is decided after playback.
        if(selectedKeys.Count == answer.Count)
        {
            wasPlay = false;
            Invoke("SelectedKeyPlay", 0.5f);
        }
    }

    protected override GameObject GetClickedObject(Vector3 mousePos)
    {
        target = null;
        // Because maxOrder starts at 0, a sprite with sorting order 0 or lower is never picked.
        // The highest order wins, and its collider's parent is taken as the key. Every hit
        // collider is expected to have a SpriteRenderer.
        int maxOrder = 0;

        Vector3 rayVec = sceneCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, -sceneCam.transform.position.z));

        RaycastHit2D[] hitResult = Physics2D.RaycastAll(rayVec, Vector2.zero, 0);

        for (int i = 0; i < hitResult.Length; i++)
        {
            if (hitResult[i].collider.GetComponent<SpriteRenderer>().sortingOrder > maxOrder)
            {
                maxOrder = hitResult[i].collider.GetComponent<SpriteRenderer>().sortingOrder;
                target = hitResult[i].collider.transform.parent.gameObject;
            }
        }

        return target;
    }

    protected override bool CheckingCompleteMinigame()
    {      
        selectedKeys.Sort((a, b) => { return a.semitoneOffset.CompareTo(b.semitoneOffset); });
        return answer.SequenceEqual(selectedKeys);
    }

    void Init()
    {
        for (int i = 0; i < Keys.Length; ++i)
        {
            Keys[i].Init();
        }

        selectedKeys = new List<ObjPianoKey>();
    }

    void SelectedKeyPlay()
    {
        for (int i = 0; i < selectedKeys.Count; i++)
        {
            selectedKeys[i].Play();
        }

        if (CheckingCompleteMinigame())
        {
            IsDone = true;
            Invoke("CompleteMinigame", 1);
        }

        // Runs on both outcomes, so each new chord starts from cleared keys and an empty
        // selection.
        Init();
        wasPlay = true;
    }   

    protected override void CompleteMinigame()
    {
        IsDone = true;
        AutoSave(gameObject.name);

        if (null != Core.instance)
        {
            Core.instance.ASM.SaveManually();
            Core.instance.input.inputEnable = true;
        }

        AfterAction();
    }

}
