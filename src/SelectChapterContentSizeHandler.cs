using UnityEngine;

/// <summary>
/// The chapter list of the Lobby: one ButtonChapter per chapter name, laid out in one row.
/// </summary>
public class SelectChapterContentSizeHandler : ContentSizeHandler
{
    void Start()
    {
        Init();
    }

    public override void Init()
    {
        for (int i = 0; i < names.Length; i++)
        {
            GameObject button = Instantiate(prefabObject, parent);
            button.GetComponent<ButtonChapter>().Init(this, i, Core.instance.user.CurrentChapterClear);
        }

        SetCellCount(names.Length, 1);
        base.Init();
    }
}
