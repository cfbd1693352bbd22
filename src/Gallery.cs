/*
 * Shows a gallery where clicking a picture opens an enlarged copy loaded from Resources under
 * Sprites/BackGround/ plus the given key. The back-from-minigame button stays hidden until that
 * view is closed, and the main button stays hidden while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gallery : MinigameBase
{
    public GameObject BigPicture;

    void OnEnable()
    {
        InGameUI.instance.SetActiveMainButton(false);
    }

    void OnDisable()
    {
        InGameUI.instance.SetActiveMainButton(true);
    }

    private void SetBigPicture(string KeyCode)
    {
        BigPicture.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/BackGround/" + KeyCode);
    }

    private void ShowPictureZoomIn()
    {
        BigPicture.transform.parent.gameObject.SetActive(true);
    }

    public void HidePitcureZoomOut()
    {
        BigPicture.transform.parent.gameObject.SetActive(false);
        InGameUI.instance.BackFromMinigame.gameObject.SetActive(true);
    }

    public void OnClickPicture(string KeyCode)
    {
        SetBigPicture(KeyCode);
        ShowPictureZoomIn();
        InGameUI.instance.BackFromMinigame.gameObject.SetActive(false);
    }
}
