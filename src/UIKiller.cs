/*
 * Hides the in-game UI object whenever this component is enabled.
 */
using UnityEngine;

public class UIKiller : MonoBehaviour
{
    void OnEnable()
    {
        InGameUI.instance.gameObject.SetActive(false);
    }
}
