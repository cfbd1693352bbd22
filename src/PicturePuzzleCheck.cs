/*
 * Flags the frame as correctly placed when a collider named as its target enters. Any non-frame
 * exit clears the flag, even one from a different object.
 */
using UnityEngine;

public class PicturePuzzleCheck : MonoBehaviour
{
    public PicturePuzzleFrame script = null;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("PuzzleFrame"))
        {
            return;
        }

        if(collision.name == script.target)
        {
            script.IsCorrectPos = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("PuzzleFrame"))
        {
            return;
        }

        script.IsCorrectPos = false;
    }
}
