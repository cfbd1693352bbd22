/*
 * Tests a drag gesture. On press it records the pointer's world position; while dragging it
 * computes the drag angle and distance, draws debug lines, and logs where the drag's perpendicular
 * bisector meets the line y = 2. Update is empty, so nothing in this class calls HandleInput.
 */
using UnityEngine;

public class Paper : MinigameBase
{
    [Header("Paper")]
    public GameObject paper;

    public Material materialFront;
    public Material materialRear;
    public Transform pivot;

    // Update is called once per frame
    void Update()
    {

    }

    protected override void HandleInput()
    {
        if (Input.GetMouseButtonDown(0) && !mouseState)
        {
            OnClickStart();
        }
        else if (Input.GetMouseButtonUp(0) && mouseState)
        {
            OnClickEnd();
        }

        if(mouseState)
        {
            OnDrag();
        }
    }

    protected override void OnClickStart()
    {
        mouseState = true;

        // Depth equal to the camera's distance puts the world point on the z = 0 plane. offset is
        // taken from the same mouse position, so it comes out zero.
        oriPos = Camera.main.ScreenToWorldPoint
            (
            new Vector3
            (
            Input.mousePosition.x
            , Input.mousePosition.y
            , -Camera.main.transform.position.z
            )
            );

        offset = oriPos - Camera.main.ScreenToWorldPoint
            (
            new Vector3
            (
            Input.mousePosition.x
            , Input.mousePosition.y
            , -Camera.main.transform.position.z
            )
            );
    }

    protected override void OnClickEnd()
    {
        mouseState = false;
    }

    protected override void OnDrag()
    {        
        if (!mouseState) return;
               
        Vector3 curMousePos = new Vector3(
           Input.mousePosition.x
           , Input.mousePosition.y
           , -Camera.main.transform.position.z
           );

        curPos = Camera.main.ScreenToWorldPoint(curMousePos) + offset;

    


        // Atan2 takes x before y, so the angle is measured clockwise from up. A drag to the right
        // gives 90 and a drag down gives 180; a drag to the left gives -90, which the next line
        // turns into 270.
        float angle = Mathf.Atan2(curPos.x - oriPos.x , curPos.y - oriPos.y) * Mathf.Rad2Deg;

        if (angle < 0) angle = 360 + angle;


        // The conversion to Vector2 drops z, so this is the drag length in the xy plane.
        float distance = Vector2.Distance(oriPos, curPos);
  






        Debug.Log(angle + " " + distance);
        Debug.DrawLine(oriPos, curPos, Color.red);

        Debug.DrawLine(new Vector3(-10,curPos.y, curPos.z),new Vector3(10, curPos.y, curPos.z));
        Debug.DrawLine(new Vector3(curPos.x, -10, curPos.z), new Vector3(curPos.x, 10, curPos.z));


        Vector3 Mid = new Vector3((oriPos.x + curPos.x) * 0.5f, (oriPos.y + curPos.y) * 0.5f, 0); // 선분 중점
        Vector3 dir = curPos - oriPos;// 선분 방향

        // (dir.y, -dir.x) is dir turned 90 degrees clockwise. These rays are the perpendiculars at
        // both ends and at the midpoint.
        Debug.DrawRay(curPos, new Vector3(dir.y, -dir.x, 0), Color.gray); // 예연장선1
        Debug.DrawRay(Mid, new Vector3(dir.y, -dir.x, 0), Color.gray); // 예연장선2
        Debug.DrawRay(oriPos, new Vector3(dir.y, -dir.x, 0), Color.gray); // 예연장선3



        Vector2 vInter = Vector2.zero;
        // The second argument is a point on the perpendicular through Mid.
        if (CalcInterSection(Mid, Mid + new Vector3(dir.y, -dir.x, 0)
           , new Vector2(-10, 2), new Vector2(10, 2), ref vInter))
        // 어떤 선분Curve에 교점이 있다면?

        {

            Debug.Log(vInter);



        }
    }


    /// <summary>
    /// Offset from the pivot in world axes; the pivot's rotation and scale are not applied.
    /// </summary>
    Vector3 ConvertLocalPosition(Vector3 pos)
    {
        return pos - pivot.position;
    }

    /// <summary>
    /// Intersects the infinite lines through both point pairs, and r, the parameter along line A,
    /// is not checked against 0..1. For A from (0,0) to (0,1) and B from (-10,2) to (10,2), dA =
    /// -40, dB = -20 and r = 2, giving (0,2). Parallel lines return false and leave interSection
    /// unchanged.
    /// </summary>
    bool CalcInterSection
    (Vector2 lineA_s, Vector2 lineA_e, Vector2 lineB_s, Vector2 lineB_e, ref Vector2 interSection)
    {
        float dA = (lineA_s.y - lineB_s.y) * (lineB_e.x - lineB_s.x) - (lineA_s.x - lineB_s.x) * (lineB_e.y - lineB_s.y);
        float dB = (lineA_e.x - lineA_s.x) * (lineB_e.y - lineB_s.y) - (lineA_e.y - lineA_s.y) * (lineB_e.x - lineB_s.x);

        if (Mathf.Abs(dB) < Mathf.Epsilon)
        {
            //두선분이 평행일 경우         
            return false;
        }

        float r = dA / dB;
        interSection.x = lineA_s.x + r * (lineA_e.x - lineA_s.x);
        interSection.y = lineA_s.y + r * (lineA_e.y - lineA_s.y);

        return true;
    }

}
