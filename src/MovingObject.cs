/*
 * Moves transforms toward target points over moveTime seconds, running each move as a coroutine on
 * a fixed pool of five slots. ActionMove claims the next slot and starts either the world or the
 * local variant. Each variant clears its slot's isInUse flag on arrival, and CheckEnd reports
 * whether every slot is free.
 */
using UnityEngine;
using System.Collections;

public class MovingObject : MonoBehaviour {

    const int size = 5;
    MovingObject.objMove[] moving;
    /// <summary>
    /// Starts at -1 so the first move takes slot 0.
    /// </summary>
    int pointer = -1;

    public float moveTime = 0.2f;

    private class objMove
    {
        public Transform tr;
        public Vector3 toPos;
        public bool isInUse;

        public objMove(Transform _tr, Vector3 _toPos, bool _isInUse)
        {
            tr = _tr;
            toPos = _toPos;
            isInUse = _isInUse;
        }
    }

    void Awake()
    {
        Init();
    }

    void Init()
    {
        moving = new MovingObject.objMove[size];

        for (int i = 0; i < moving.Length; i++)
        {
            moving[i] = new MovingObject.objMove(null, Vector3.zero, false);
        }
    }

    public void ActionMove(Transform trans, Vector3 endVec ,bool moveInLocalposition = false)
    {
        // Slots are taken in turn, 0 to 4 and back to 0, without checking whether that slot's
        // earlier move has finished.
        pointer++;
        if (pointer > 4)
        {
            pointer = 0;
        }
        moving[pointer].tr = trans;
        moving[pointer].toPos = endVec;
        moving[pointer].isInUse = true;

        if (moveInLocalposition)
            StartCoroutine(MoveObjectInLocalPosition(pointer));
        else
            StartCoroutine(MoveObject(pointer));
    }

    protected IEnumerator MoveObject(int currentPointer)
    {
        float time = 0;
        Vector2 start = new Vector2(moving[currentPointer].tr.position.x, moving[currentPointer].tr.position.y);
        Vector2 cur = Vector3.zero;

        // Each frame adds deltaTime / moveTime to the blend, so with moveTime 0.2 at 60 frames per
        // second it reaches 1 after about 12 frames. Lerp clamps at 1, the target is reached and
        // the loop ends.
        while (Vector2.Distance(moving[currentPointer].tr.position, moving[currentPointer].toPos) >= 0.01f)
        {
            time += Time.deltaTime / moveTime;
            cur = Vector2.Lerp(start, moving[currentPointer].toPos, time);
            // Only x and y are moved; assigning a Vector2 to position sets z to 0.
            moving[currentPointer].tr.position = cur;
            yield return null;
        }
        // A finished move frees its slot; the pointer keeps its place, so the next move takes the
        // slot after it.
        moving[currentPointer].isInUse = false;
    }
    protected IEnumerator MoveObjectInLocalPosition(int currentPointer)
    {
        float time = 0;
        Vector2 start = new Vector2(moving[currentPointer].tr.localPosition.x, moving[currentPointer].tr.localPosition.y);
        Vector2 cur = Vector3.zero;

        while (Vector2.Distance(moving[currentPointer].tr.localPosition, moving[currentPointer].toPos) >= 0.01f)
        {
            time += Time.deltaTime / moveTime;
            cur = Vector2.Lerp(start, moving[currentPointer].toPos, time);
            moving[currentPointer].tr.localPosition = cur;
            yield return null;
        }
        moving[currentPointer].isInUse = false;
    }

    public bool CheckEnd()
    {
        // Returns true only when no slot has a move running, including before any move has
        // started.
        for (int i = 0; i < moving.Length; i++)
        {
            if (moving[i].isInUse)
            {
                return false;
            }
        }
        return true;
    }
}
