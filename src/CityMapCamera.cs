/*
 * Follows TransActor each frame by moving a followSpeed fraction of the remaining gap, for example
 * 0.1 of a 10-unit gap is 1 unit, clamped to the xBlock and yBlock ranges. The step is per frame,
 * not per second.
 */
using UnityEngine;

public class CityMapCamera : MonoBehaviour
{
    public Transform TransActor;
    Transform TransCamera;

    public float followSpeed;
    // 배경크기
    public Vector2 xBlock = new Vector2(-44.25f, 22.6f);
    public Vector2 yBlock = new Vector2(-44.25f, 22.6f);

    float valueZ = -15.42f;
    Vector3 curPos;

    void Start()
    {
        TransCamera = gameObject.GetComponent<Transform>(); ;
        // curPos keeps the camera's starting z, and Update changes only x and y.
        curPos = TransCamera.localPosition;
    }

    void Update()
    {
        float stepX = (TransActor.localPosition.x - curPos.x) * followSpeed;
        float stepY = (TransActor.localPosition.y - curPos.y) * followSpeed;

        curPos.x = Mathf.Clamp(curPos.x + stepX, xBlock.x, xBlock.y);
        curPos.y = Mathf.Clamp(curPos.y + stepY, yBlock.x, yBlock.y);

        TransCamera.localPosition = curPos;
    }
}
