/*
 * Has the player tap colliders to turn a gun up or down in fixed steps, then pull a trigger that
 * completes the minigame only at the answer angle. Angles are compared through the z component of
 * the rotation quaternion against the z of Quaternion.Euler for each bound or the answer.
 */
using UnityEngine;

public class GunShoot : MinigameBase
{
    [Space, Header("GunShoot")]
    public Transform transGun;

    public OfficeDoorHitEffect effectUp;
    public OfficeDoorHitEffect effectDown;

    private float oriGunRotZ;
    
    private float moveGunRotZ;

    private float answerGunRotZ = -18.5f;

    private float maxGunRotZ = 25f;
    private float minGunRotZ = -85f;

    public bool isFirst;

    void Start()
    {
        // oriGunRotZ is not assigned in this class, so it is 0 here and each step is (0 + 18.5) /
        // 5 = 3.7 degrees.
        moveGunRotZ = (oriGunRotZ - answerGunRotZ) / 5f;
    }

    void OnEnable()
    {
        // The first enable only sets isFirst and leaves the main button alone. Later enables hide
        // it until the trigger completes the game.
        if (isFirst)
        {
            InGameUI.instance.SetActiveMainButton(false);
        }
        else
        {
            isFirst = true;
        }
    }

    void Update()
    {
        if (IsDone)
            return;

        HandleInput();
   }

    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);

        if (target == null)
            return;

        if (target.name == "Collider_Down")
        {
            PlayGameEFX("CH5_HitGun");

            // The bound is checked before rotating, so the last allowed step can pass it by up to
            // one step. The hit sound plays even when the step is refused.
            if (transGun.rotation.z > Quaternion.Euler(0, 0, maxGunRotZ).z)
                return;

            effectDown.ActionHitEffect();
            transGun.Rotate(Vector3.forward * moveGunRotZ);
        }
        else if (target.name == "Collider_Up")
        {
            PlayGameEFX("CH5_HitGun");

            if (transGun.rotation.z < Quaternion.Euler(0, 0, minGunRotZ).z)
                return;

            effectUp.ActionHitEffect();
            transGun.Rotate(Vector3.back * moveGunRotZ);
        }
        else if (target.name == "Collider_Trigger")
        {
            if (CheckingCompleteMinigame())
            {
                InGameUI.instance.SetActiveMainButton(true);
                CompleteMinigame();
            }
        }

        mouseState = true;
    }

    protected override bool CheckingCompleteMinigame()
    {
        // A fixed margin allows for floating-point error collected over repeated Rotate calls; the
        // next step either side is about 0.03 away.
        return Mathf.Abs(transGun.rotation.z - Quaternion.Euler(0, 0, answerGunRotZ).z) < 0.001f;
    }
}
