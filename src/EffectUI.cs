/*
 * Shows a mouse-pointer effect while the left button is used. Pointers come from a fixed pool in
 * round-robin order: one every 0.2 seconds while held, and one on release.
 */
using UnityEngine;

public class EffectUI : MonoBehaviour {

    public static EffectUI instance = null;

    private int currentPointer;
    public int CurrentPointer
    {
        get { return currentPointer; }
        set
        {
            // Any value past the last index wraps to 0, so CurrentPointer++ cycles through the
            // pool. With 3 pointers the order is 0, 1, 2, 0.
            if (value > pointers.Length - 1)
                currentPointer = 0;
            else
                currentPointer = value;
        }
    }

    public MousePointer[] pointers;

    private float Timer;

	// Use this for initialization
	void Awake () 
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A second EffectUI destroys its own object but still runs Init before destruction.
            Destroy(gameObject);
        }

        Init();
	}

    public void Init()
    {
        for(int i = 0; i < pointers.Length; i++)
        {
            pointers[i].gameObject.SetActive(false);
        }

        currentPointer = 0;
    }

	// Update is called once per frame
	void Update () 
    {
	    // On the press frame GetMouseButton is also true, but the else-if limits that frame to
	    // resetting the timer.
	    if(Input.GetMouseButtonDown(0))
        {
            Timer = 0.0f;
        }
        else if(Input.GetMouseButton(0))
        {
            Timer += Time.deltaTime;
            if(Timer > 0.2f)
            {
                // Post-increment shows the current pointer, then the setter advances or wraps the
                // index.
                pointers[CurrentPointer++].ShowPointer(Input.mousePosition);
                Timer = 0.0f;
            }
        }
        else if(Input.GetMouseButtonUp(0))
        {
            pointers[CurrentPointer++].ShowPointer(Input.mousePosition);
        }
	}
}
