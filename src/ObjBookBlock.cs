/*
 * Selectable book block whose highlight sprite follows IsSelected, and which returns the first
 * character of its alphabet enum name.
 */
using UnityEngine;

public class ObjBookBlock : MonoBehaviour
{
    public bool IsSelected;
    public GameObject spriteSelected;

    public BookBlock.Alphabet alphabet;

    public void SetBlock(bool set)
    {
        IsSelected = set;
        spriteSelected.SetActive(IsSelected);
    }

    public bool CheckingSelectedBlock()
    {
        return IsSelected;
    }

    public char GetAlphabet()
    {
        // Takes the first character of the member name, so a member named Apple would give 'A'.
        return alphabet.ToString().ToCharArray()[0];
    }
}
