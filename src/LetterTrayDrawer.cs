/*
 * Drawer holding the stamp and postage a letter must match, and whether it is free.
 */
using UnityEngine;

public class LetterTrayDrawer : MonoBehaviour
{
    public LetterTray.Stamp stamp;
    public LetterTray.Postage postage;

    public bool IsEmpty = true;
}
