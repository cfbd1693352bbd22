using UnityEngine;

/// <summary>
/// Holds only a scene name.
/// </summary>
public class BeforeLoadManager : MonoBehaviour
{
    public string nameloadScene;
}
