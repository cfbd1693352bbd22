/*
 * When the language is "Eng", each picture's SpriteRenderer gets the English sprite at the same
 * index, so both arrays must line up.
 */
using UnityEngine;

public class PicturePuzzleLocallizer : MonoBehaviour {
    public GameObject[] Pictures;
    public Sprite[] PuzzleSprites_Eng;

    void Start()
    {
        SetPicturePuzzle();
    }

    void SetPicturePuzzle()
    {
        if (Core.instance.option.CurrentLanguage() == "Eng")
        {
            for(int i=0; i<Pictures.Length; i++)
            {
                Pictures[i].GetComponent<SpriteRenderer>().sprite = PuzzleSprites_Eng[i];
            }
        }
    }
}
