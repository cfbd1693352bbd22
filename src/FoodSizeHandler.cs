/*
 * Animates SpriteRenderer size changes through a ring of 15 reusable slots, each running one
 * coroutine. A new request for a sprite that is already resizing stops that run and snaps the
 * sprite to its old target, then takes the next slot. The ring index is static, so every handler
 * instance advances the same one. count tracks how many resizes are running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FoodSizeHandler : MonoBehaviour
{
    /// <summary>
    /// Static, so all handlers share this index. Starting at -1 makes the first request use slot 0.
    /// </summary>
    private static int pointer = -1;
    private class objSize
    {
        public SpriteRenderer sprite;
        public Vector2 toSize;
        public bool isInUse;
        public int pointer;
        public Coroutine routine;

        public objSize(SpriteRenderer _sprite, Vector2 _toSize, bool _isInUse, int _pointer)
        {
            sprite = _sprite;
            toSize = _toSize;
            isInUse = _isInUse;
            pointer = _pointer;
        }
    }

    /// <summary>
    /// After slot 14, the next request wraps to slot 0 and reuses it.
    /// </summary>
    private const int size = 15;
    objSize[] sizing;
    
    public int count = 0;
    public float changeTime = 0.2f;

    void Awake()
    {
        Init();    
    }

    void Init()
    {
        count = 0;
        sizing = new objSize[size];
        for(int i= 0; i < sizing.Length; i++)
        {
            sizing[i] = new objSize(null, Vector2.zero, false, -1);
        }
    }
    
    public void ActionSpriteResize(SpriteRenderer _sprite, Vector2 _tosize)
    {
        int _pointer;
        if(CheckingIsOnCoroutines(_sprite, out _pointer))
        {
            // A stopped coroutine never reaches its own cleanup, so the slot's flags and count are
            // reset here instead.
            StopCoroutine(sizing[_pointer].routine);
            sizing[_pointer].sprite.size = sizing[_pointer].toSize;
            sizing[_pointer].isInUse = false;
            sizing[_pointer].pointer = -1;
            count--;
        }

        pointer++;
        if (pointer >= size) pointer = 0;

        sizing[pointer].sprite = _sprite;
        sizing[pointer].toSize = _tosize;
        sizing[pointer].pointer = pointer;
        
        sizing[pointer].routine = StartCoroutine(ResizeObject(pointer));
    }

    protected IEnumerator ResizeObject(int currentPointer)
    {
        float time = 0f;

        // The lerp runs from the starting size. time reaches 1 after changeTime seconds (0.2 s by
        // default), where Lerp clamps to the target and the loop ends.
        Vector2 start = sizing[currentPointer].sprite.size;
        Vector2 cur = Vector3.zero;

        sizing[currentPointer].isInUse = true;
        count++;
        // The loop exits once the size is within 0.01 of the target.
        while (Vector2.Distance(sizing[currentPointer].sprite.size, sizing[currentPointer].toSize) >= 0.01f)
        {
            time += Time.deltaTime / changeTime;
            cur = Vector2.Lerp(start, sizing[currentPointer].toSize, time);
            sizing[currentPointer].sprite.size = cur;
            yield return null;
        }
        sizing[currentPointer].isInUse = false;
        count--;
    }

    //execute coroutine, return result , if execute coroutine : True, other False
    bool CheckingIsOnCoroutines(SpriteRenderer sprite, out int pointer)
    {
        // Finds the running slot of this sprite, and returns whether there is one and its index.
        for(int i = 0; i < sizing.Length; i ++)
        {
            if(sizing[i].sprite == sprite && sizing[i].isInUse)
            {
                pointer = sizing[i].pointer;
                return sizing[i].isInUse;
            }
        }
        pointer = -1;
        return false;
    }

    void OnEnable()
    {
        // Closing the minigame stops the running resizes; on opening again each ends at its target
        // and frees its slot, so count drops back to zero.
        for (int i = 0; i < sizing.Length; i++)
        {
            // sizing is built in Awake, which Unity runs before the first OnEnable, so the array
            // exists on the first call.
            if (sizing[i].isInUse)
            {
                sizing[i].sprite.size = sizing[i].toSize;
                sizing[i].isInUse = false;
                count--;
            }
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
