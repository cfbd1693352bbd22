/*
 * Opens external destinations with Application.OpenURL: a store page, a crowdfunding page, or a
 * prefilled mail draft.
 */
using UnityEngine;

public class FeedbackInvoker : MonoBehaviour
{
    public void SendReview()
    {
      Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.escapegame");
    }

    public void SendTumblebug()
    {
        Application.OpenURL("https://crowdfunding.example/project");
    }

    public void SendEmail()
    {
        string email = "support@studio.example";
        string subject = EscapeURL("버그 리포트 / 문의사항");
        string body = EscapeURL("내용을 작성해주세요 : ) \n\n\n\n********\n********");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private string EscapeURL(string url)
    {
        return UnityEngine.WWW.EscapeURL(url).Replace("+", "%20");
    }
}
