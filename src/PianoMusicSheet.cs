/*
 * Pages through four sheet pages by sliding their parent left 5.2 units per page, clamped to pages
 * 0 to 3; page 2 puts the parent at x -10.4.
 */
using UnityEngine;

public class PianoMusicSheet : MonoBehaviour
{
    public Transform parentPages;
    private int currentPage = 0;
    private float widthSheet = -5.2f;

    public void OnClickBtnLeft()
    {
        currentPage--;
        currentPage = Mathf.Clamp(currentPage, 0, 3);
        parentPages.localPosition = new Vector3(widthSheet * currentPage, parentPages.localPosition.y, parentPages.localPosition.z);
    }

    public void OnClickBtnRight()
    {
        currentPage++;
        currentPage = Mathf.Clamp(currentPage, 0, 3);
        parentPages.localPosition = new Vector3(widthSheet * currentPage, parentPages.localPosition.y, parentPages.localPosition.z);
    }
}
