/*
 * On-screen joystick that turns the pointer position over its background image into an input
 * vector no longer than 1. It moves the knob image to match and returns each axis through the
 * getters. Pointer down and up also switch SoundManager's jog flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JoystickController : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    private RawImage bgImage;
    private Image joystickImage;
    private Vector3 inputVector;

    // Start is called before the first frame update
    void Start()
    {
        bgImage = GetComponent<RawImage>();
        joystickImage = transform.GetChild(0).GetComponent<Image>();
        // SoundManager.instance must already exist when Start runs.
        SoundManager.instance.StartFootStep();
    }
    
    public virtual void OnDrag(PointerEventData PED)
    {
        Vector2 pos;

        if(RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImage.rectTransform, PED.position, PED.pressEventCamera, out pos))
        {
            pos.x = (pos.x / bgImage.rectTransform.sizeDelta.x);
            pos.y = (pos.y / bgImage.rectTransform.sizeDelta.y);

            // Dividing by sizeDelta turns the local point into fractions of the image size. With
            // the pivot at the bottom-right corner, the image centre gives (-0.5, 0.5), which the
            // +1 and -1 offsets turn into (0, 0).
            inputVector = new Vector3(pos.x * 2 + 1, pos.y * 2 - 1, 0);
            // Vectors longer than 1 are normalized, so a corner press gives length 1 instead of
            // about 1.41.
            inputVector = (inputVector.magnitude > 1.0f) ? inputVector.normalized : inputVector;
            
            // The knob moves at most a third of the background's width and height from its anchor.
            joystickImage.rectTransform.anchoredPosition = new Vector3(inputVector.x * (bgImage.rectTransform.sizeDelta.x / 3), inputVector.y * (bgImage.rectTransform.sizeDelta.y / 3));
        }
    }

    public virtual void OnPointerDown(PointerEventData PED)
    {
        OnDrag(PED);
        SoundManager.instance.IsNowOnJog = true;
    }

    public virtual void OnPointerUp(PointerEventData PED)
    {
        SoundManager.instance.IsNowOnJog = false;
        inputVector = Vector3.zero;
        joystickImage.rectTransform.anchoredPosition = Vector3.zero;
    }

    public float GetHorizontalValue()
    {
        return inputVector.x;
    }

    public float GetVerticalValue()
    {
        return inputVector.y;
    }
}
