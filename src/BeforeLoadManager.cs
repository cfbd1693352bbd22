using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Goes on to the scene it names (the Loading scene, which loads the stored target).
/// </summary>
public class BeforeLoadManager : MonoBehaviour
{
    public string nameloadScene;

    void Start()
    {
        SceneManager.LoadScene(nameloadScene);
    }
}
