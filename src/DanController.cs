/*
 * Moves a 2D body from joystick input each frame until a ray reaches an object named Destination.
 * Update reads the joystick and clamps each axis to ±0.4. It then casts four 0.4-unit rays from a
 * point just below the body and stores hits on the object named Map as signed push-back distances
 * in colliderInfo. MovePosition subtracts those distances from the velocity and applies the
 * result, multiplied by moveSpeed, to the rigidbody. Once IsOnDestination is set, Update only
 * zeroes the body's velocity.
 */
using System.Collections.Generic;
using UnityEngine;

public class DanController : MonoBehaviour
{
    /// <summary>
    /// Result of the last ray in one direction: whether it hit the map, and the signed offset
    /// MovePosition subtracts from the velocity.
    /// </summary>
    [System.Serializable]
    public class ColliderInfo
    {
        public float distance;
        public bool onCollision;

        public ColliderInfo(float dis)
        {
            distance = dis;
            onCollision = false;
        }

        public void SetOn(float dis)
        {
            onCollision = true;
            distance = dis;
        }

        public void SetOff()
        {
            onCollision = false;
            distance = 0f;
        }
    }

    public enum Dir
    {
        Up,
        Down,
        Right,
        Left,
    }

    public float moveSpeed = 5f;
    private Vector3 velocity;
    public Rigidbody2D rb;

    public JoystickController JC;
    public bool IsOnDestination;

    /// <summary>
    /// Start fills this with one entry per Dir value, so the lookups in UpdateCollision and
    /// MovePosition always find their key.
    /// </summary>
    private Dictionary<Dir, ColliderInfo> colliderInfo;
    private Transform Trans;

    private void Start()
    {
        Trans = GetComponent<Transform>();

        velocity = Vector3.zero;
        colliderInfo = new Dictionary<Dir, ColliderInfo>();
        // Casting i to Dir relies on the four members holding 0 to 3 in declaration order.
        for (int i = 0; i < 4; i++)
        {
            colliderInfo.Add((Dir)i, new ColliderInfo(0f));
        }
    }

    void Update()
    {
        // Once the destination is reached, Update stops, and the body is halted.
        if (IsOnDestination)
        {
            rb.velocity = Vector2.zero;
            return;
        }
        CalPosition();
        CastRay();
        MovePosition();
    }

    void CalPosition()
    {
        float x = JC.GetHorizontalValue();
        float y = JC.GetVerticalValue();
        // Each axis is clamped on its own, so a full diagonal of about (0.71, 0.71) becomes (0.4,
        // 0.4). With the default moveSpeed of 5, that is 2 units per second on each axis.
        velocity = new Vector3(Mathf.Clamp(x, -.4f, .4f), Mathf.Clamp(y, -.4f, .4f));
    }

    private void CastRay()
    {
        // Rays start 0.13 units below the transform position.
        Vector3 curCenter = Trans.position - Vector3.up * 0.13f;

        for(int i = 0; i < 4; i ++)
        {
            UpdateCollision((Dir)i, curCenter);
        }
    }

    void UpdateCollision(Dir dir, Vector3 curCenter)
    {

        // Ray length is 0.4, the same as the per-axis clamp. A hit on anything not named Map or
        // Destination leaves that direction's previous state unchanged.
        RaycastHit2D hit = Physics2D.Raycast(curCenter, EnumToVector(dir), 0.4f);
        Debug.DrawRay(curCenter, EnumToVector(dir) * 0.4f);
        if (hit.collider == null)
        {
            colliderInfo[dir].SetOff();
        }
        else if (hit.collider.name == "Map")
        {
            float dis = EnumToDistance(dir, hit.point, curCenter);
            colliderInfo[dir].SetOn(dis);
        }
        else if (hit.collider.name == "Destination")
        {
            colliderInfo[dir].SetOff();
            // Update checks this flag on the next frame, and nothing in this class resets it.
            IsOnDestination = true;
        }
    }

    Vector3 EnumToVector(Dir dir)
    {
        Vector3 vector = Vector3.zero;
        switch(dir)
        {
            case Dir.Up:
                vector = Vector3.up;
                break;
            case Dir.Down:
                vector = Vector3.down;
                break;
            case Dir.Right:
                vector = Vector3.right;
                break;
            case Dir.Left:
                vector = Vector3.left;
                break;
        }
        return vector;
    }

    /// <summary>
    /// Up and Right give a positive value and Down and Left a negative one, with magnitude from 0.4
    /// at contact up to 0.8 at the ray's end. For example, a hit 0.3 above the origin gives 0.3 +
    /// 0.4 = 0.7, and a hit 0.3 below gives -0.3 - 0.4 = -0.7.
    /// </summary>
    float EnumToDistance(Dir dir, Vector3 collisionPoint, Vector3 curPos)
    {
        float dis = 0f;
        switch (dir)
        {
            case Dir.Up:
                dis = collisionPoint.y - curPos.y + 0.4f;
                return dis;
            case Dir.Down:
                dis = collisionPoint.y - curPos.y - 0.4f;
                return dis;
            case Dir.Right:
                dis =  collisionPoint.x - curPos.x + 0.4f;
                return dis;
            case Dir.Left:
                dis =  collisionPoint.x - curPos.x - 0.4f;
                return dis;
        }
        // Reached only for a value outside the four cases, and then returns zero.
        return dis;
    }

    void MovePosition()
    {
        // When blocked on opposite sides, that axis does not move and takes no push-back; the
        // other axis moves as usual.
        if (colliderInfo[Dir.Up].onCollision && colliderInfo[Dir.Down].onCollision)
        {
            velocity.y = 0f;
            colliderInfo[Dir.Up].SetOff();
            colliderInfo[Dir.Down].SetOff();
        }
        if (colliderInfo[Dir.Right].onCollision && colliderInfo[Dir.Left].onCollision)
        {
            velocity.x = 0f;
            colliderInfo[Dir.Right].SetOff();
            colliderInfo[Dir.Left].SetOff();
        }
        if (colliderInfo[Dir.Up].onCollision)
        {
            // Subtracting the signed distance pushes away from the wall. For example, joystick y
            // 0.4 with an Up hit 0.3 away gives 0.4 - 0.7 = -0.3.
            velocity.y -= colliderInfo[Dir.Up].distance;
        }
        if (colliderInfo[Dir.Down].onCollision)
        {
            velocity.y -= colliderInfo[Dir.Down].distance;
        }
        if (colliderInfo[Dir.Right].onCollision)
        {
            velocity.x -= colliderInfo[Dir.Right].distance;
        }
        if (colliderInfo[Dir.Left].onCollision)
        {
            velocity.x -= colliderInfo[Dir.Left].distance;
        }
        // The pushed-back velocity is not clamped again, so an axis can go past 0.4 before
        // scaling.
        rb.velocity = velocity * moveSpeed;
    }

    /// <summary>
    /// Returns the same value as the public IsOnDestination field.
    /// </summary>
    public bool CheckingOnDestination()
    {
        return IsOnDestination;
    }
}
