/*
 * Loads every sprite under several Resources folders once in Awake and serves them by name.
 * Sprites are kept in a two-level dictionary keyed first by folder path and then by sprite name.
 * Each getter looks in one folder only and returns null when either the folder or the name is
 * absent.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteSheetManager : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake is stored here, but every instance still runs Load in Awake.
    /// </summary>
    public static SpriteSheetManager instance = null;

    //path
    const string characterPath = "Sprites/characters";
    const string popupPath = "Sprites/popupInformation";
    const string backgroundPath = "Sprites/BackGround";
    const string cutScenePath = "Sprites/CutScene";
    const string invenItemPath = "Sprites/InventoryItem";
    const string ImageHIntPath = "Sprites/ImageHint";

    Dictionary<string, Dictionary<string, Sprite>> spriteSheets = new Dictionary<string, Dictionary<string, Sprite>>();

    private void Awake()
    {
        if (instance == null)
            instance = this;

        Load();
    }

    void Load(string path)
    {
        // Calling Load again for the same path merges into the existing entry instead of replacing
        // it.
        if (!spriteSheets.ContainsKey(path))
            spriteSheets.Add(path, new Dictionary<string, Sprite>());

        Sprite[] sprites = Resources.LoadAll<Sprite>(path);

        foreach (var item in sprites)
        {
            // When two sprites in one folder share a name, the first one returned by
            // Resources.LoadAll is kept and the rest are dropped.
            if (!spriteSheets[path].ContainsKey(item.name))
                spriteSheets[path].Add(item.name, item);
        }
    }

    public void Load()
    {
        Load(characterPath);
        Load(backgroundPath);
        Load(invenItemPath);
        Load(cutScenePath);
        Load(ImageHIntPath);
    }

    public Sprite GetCharSpriteByName(string name)
    {
        // Both levels are checked before indexing, so a missing name returns null rather than
        // throwing KeyNotFoundException.
        if (spriteSheets.ContainsKey(characterPath) && spriteSheets[characterPath].ContainsKey(name))
        {
            return spriteSheets[characterPath][name];
        }
        return null;
    }

    public Sprite GetBackgroundSpriteByName(string name)
    {
        if (spriteSheets.ContainsKey(backgroundPath) && spriteSheets[backgroundPath].ContainsKey(name))
        {
            return spriteSheets[backgroundPath][name];
        }
        return null;
    }

    public Sprite GetInvenItemSpriteByName(string name)
    {
        if (spriteSheets.ContainsKey(invenItemPath) && spriteSheets[invenItemPath].ContainsKey(name))
        {
            return spriteSheets[invenItemPath][name];
        }
        return null;
    }

    public Sprite GetCutSceneSpriteByName(string name)
    {
        if (spriteSheets.ContainsKey(cutScenePath) && spriteSheets[cutScenePath].ContainsKey(name))
        {
            return spriteSheets[cutScenePath][name];
        }
        return null;
    }

    public Sprite GetImageHintSpriteByName(string name)
    {
        if (spriteSheets.ContainsKey(ImageHIntPath) && spriteSheets[ImageHIntPath].ContainsKey(name))
        {
            return spriteSheets[ImageHIntPath][name];
        }
        return null;
    }
}
