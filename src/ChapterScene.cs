/*
 * Describes one explorable scene: its camera setup and rotation limits for the input system,
 * optional boundary walls, and a name-keyed table of interactive objects built by Init. The engine
 * calls Init once per scene, then switches objects on and off by name. It also merges the tables
 * when restoring saves and asks whether the walls are within the scene camera's view.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterScene : MonoBehaviour {
    /// <summary>
    /// Pairs an object with an optional second object that is switched together with it.
    /// </summary>
    [System.Serializable]
    public struct TargetList
    {
        public GameObject Target;
        public GameObject SubTarget;

        public TargetList(GameObject target, GameObject sub = null)
        {
            Target = target;
            SubTarget = sub;
        }
    }

    [Header("NotSurroundTargetObject")]
    public GameObject[] TargetObject;
    // Ex) ActiveObject - Prefab Exist 
    [SerializeField]
    [Header("SurroundTargetObject")]
    public TargetList[] TargetObjects;
    // Ex) ActiveObject - Exist in Prefab

    public bool IsUpnDown;

    [Header("SceneInfo")]
    public Camera sceneCam;
    public GameObject camPivot;
    public CameraMoveType camMoveType;
    public GameObject LeftTopWall;
    public GameObject RightDownWall;
    /// <summary>
    /// Rotation limits handed to the input system together with the camera.
    /// </summary>
    public float rotMax = 45.0f;
    public float rotMin = -75.0f;
    public bool isApproachable = true;

    [HideInInspector] public Dictionary<string, TargetList> targetObjectsList = new Dictionary<string, TargetList>();
    [HideInInspector] public TargetList None = new TargetList();

    /// <summary>
    /// Surround scenes register TargetObjects, which have optional sub-targets. Every other move type
    /// registers TargetObject only. The other array is ignored in each case. Object names must be
    /// unique, because Add throws on duplicates.
    /// </summary>
    public void Init()
    {
        None = new TargetList();
        targetObjectsList = new Dictionary<string, TargetList>();

        if(camMoveType == CameraMoveType.Surround)
        {
            for (int i = 0; i < TargetObjects.Length; i++)
            {
                Debug.Log(TargetObjects[i].Target.name);
                targetObjectsList.Add(TargetObjects[i].Target.name, TargetObjects[i]);
            }
        }
        else
        {
            for (int i = 0; i < TargetObject.Length; i++)
            {
                TargetList nonsurround = new TargetList(TargetObject[i]);
                targetObjectsList.Add(TargetObject[i].name, nonsurround);
            }
        }
    }

    /// <summary>
    /// Names not in the table are ignored; a sub-target, when present, follows the target's state.
    /// </summary>
    public void SwitchObject(string target, bool set)
    {
        if (targetObjectsList.ContainsKey(target))
        {
            targetObjectsList[target].Target.SetActive(set);
            if(targetObjectsList[target].SubTarget != null)
            {
                targetObjectsList[target].SubTarget.SetActive(set);
            }
        }
    }

    /// <summary>
    /// Unknown names return None, whose fields are both null.
    /// </summary>
    public TargetList GetTargetObjects(string target)
    {
        if (targetObjectsList.ContainsKey(target))
        {
            return targetObjectsList[target];
        }
        return None;
    }

    /// <summary>
    /// False when no wall is assigned.
    /// </summary>
    public bool CheckingLeftTopWall()
    {
        if (LeftTopWall == null)
        {
            return false;
        }
        return IsVisible(LeftTopWall);
    }

    public bool CheckingRightDownWall()
    {
        if (RightDownWall == null)
        {
            return false;
        }
        return IsVisible(RightDownWall);
    }

    /// <summary>
    /// True when the object's collider bounds touch the scene camera's view frustum; the object
    /// needs a Collider.
    /// </summary>
    protected bool IsVisible(GameObject obj)
    {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(sceneCam);
        if (GeometryUtility.TestPlanesAABB(planes, obj.GetComponent<Collider>().bounds))
        {
            return true;
        }

        return false;
    }
}
