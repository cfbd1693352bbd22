/*
 * Holds every game script table and lets callers reach each one by type. Each table object is
 * registered in mapData under the hash code of its database type, and the generic lookups hash
 * typeof(U) or typeof(T) to find it. SetData routes a JSON file's text to the matching table by
 * file name. A type with no registered table gives a default result instead of throwing.
 */
using JsonFx.Json;
using System.Collections.Generic;
using UnityEngine;

public class ScriptDataList
{
    ObjectList objectList;
    MultiConditionList multiConditionList;
    MultiActionList multiActionList;
    ObjectState objectState;
    InfoText infoText;
    Dialog dialog;
    ChapterInfo chapterInfo;
    GameText gameText;
    NameText nameText;
    ItemList itemList;
    NarrationList narrationList;
    QuestList questList;
    HintList hintList;
    
    /// <summary>
    /// Keyed by Type.GetHashCode. GetValue&lt;Dialog, ...&gt; therefore finds the dialog table only
    /// if that table's GetDataBaseType returns typeof(Dialog).
    /// </summary>
    Dictionary<int, DataBase> mapData;

    public ScriptDataList()
    {
        mapData = new Dictionary<int, DataBase>();

        objectList = new ObjectList();
        multiConditionList = new MultiConditionList();
        multiActionList = new MultiActionList();
        objectState = new ObjectState();
        infoText = new InfoText();
        dialog = new Dialog();
        chapterInfo = new ChapterInfo();
        gameText = new GameText();
        nameText = new NameText();
        itemList = new ItemList();
        narrationList = new NarrationList();
        questList = new QuestList();
        hintList = new HintList();

        // Dictionary.Add throws if two tables report the same type, so each table needs a distinct
        // database type.
        mapData.Add(objectList.GetDataBaseType().GetHashCode(), objectList);
        mapData.Add(multiConditionList.GetDataBaseType().GetHashCode(), multiConditionList);
        mapData.Add(multiActionList.GetDataBaseType().GetHashCode(), multiActionList);
        mapData.Add(objectState.GetDataBaseType().GetHashCode(), objectState);
        mapData.Add(infoText.GetDataBaseType().GetHashCode(), infoText);
        mapData.Add(dialog.GetDataBaseType().GetHashCode(), dialog);
        mapData.Add(chapterInfo.GetDataBaseType().GetHashCode(), chapterInfo);
        mapData.Add(gameText.GetDataBaseType().GetHashCode(), gameText);
        mapData.Add(nameText.GetDataBaseType().GetHashCode(), nameText);
        mapData.Add(itemList.GetDataBaseType().GetHashCode(), itemList);
        mapData.Add(narrationList.GetDataBaseType().GetHashCode(), narrationList);
        mapData.Add(questList.GetDataBaseType().GetHashCode(), questList);
        mapData.Add(hintList.GetDataBaseType().GetHashCode(), hintList);
    }
    public void SetData(string filename, string data)
    {
        // Matching ignores case. The file names do not always match the class names:
        // "dialogue.json" fills Dialog and "narrationtext.json" fills NarrationList.
        switch (filename.ToLower())
        {
            case "objectlist.json":
                objectList.SetData(Json.Read(data));
                break;
            case "multiconditionlist.json":
                multiConditionList.SetData(Json.Read(data));
                break;
            case "multiactionlist.json":
                multiActionList.SetData(Json.Read(data));
                break;
            case "objectstate.json":
                objectState.SetData(Json.Read(data));
                break;
            case "infotext.json":
                infoText.SetData(Json.Read(data));
                break;
            case "dialogue.json":
                dialog.SetData(Json.Read(data));
                break;
            case "chapterinfo.json":
                chapterInfo.SetData(Json.Read(data));
                break;
            case "gametext.json":
                gameText.SetData(Json.Read(data));
                break;
            case "nametext.json":
                nameText.SetData(Json.Read(data));
                break;
            case "itemlist.json":
                itemList.SetData(Json.Read(data));
                break;
            case "narrationtext.json":
                narrationList.SetData(Json.Read(data));
                break;
            case "questtext.json":
                questList.SetData(Json.Read(data));
                break;
            case "hintlist.json":
                hintList.SetData(Json.Read(data));
                break;
            // An unknown file name only logs a warning, and its data goes nowhere.
            default:
                Debug.LogWarning("Check JsonFileName !!!");
                break;
        }
    }
    /// <summary>
    /// U picks the table and T the result type. For example, GetValue&lt;Dialog, string&gt;(key,
    /// "NextIndex") reads that column of the Dialog row. A null value returns default(T), which is
    /// null for string. A stored value of a different type makes the cast throw.
    /// </summary>
    public T GetValue<U, T>(string key, string valueKey)
    {
        int hashType = typeof(U).GetHashCode();

        DataBase currentDatabase = null;

        if (mapData.TryGetValue(hashType, out currentDatabase))
        {
            var value = currentDatabase.GetValue(key, valueKey);

            if (value == null) { return default(T); }

            return (T)value;
        }

        return default(T);
    }
    /// <summary>
    /// Returns false both when the table is not registered and when the key is absent from it.
    /// </summary>
    public bool KeyCheck<T>(string key)
    {
        int hashType = typeof(T).GetHashCode();

        DataBase currentDatabase = null;

        if (mapData.TryGetValue(hashType, out currentDatabase))
        {
            if (currentDatabase.KeyCheck(key))
            {
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// An unregistered type returns 0, the same result as an empty table.
    /// </summary>
    public int CountKey<T>()
    {
        int hashType = typeof(T).GetHashCode();

        DataBase currentDatabase = null;

        if (mapData.TryGetValue(hashType, out currentDatabase))
        {
            return currentDatabase.CountKey();
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Gives positional access to keys, which together with CountKey lets callers walk a table. An
    /// unregistered type returns an empty string.
    /// </summary>
    public string GetKey<T>(int index)
    {
        int hashType = typeof(T).GetHashCode();

        DataBase currentDatabase = null;

        if (mapData.TryGetValue(hashType, out currentDatabase))
        {
            return currentDatabase.GetKey(index);
        }
        else
        {
            return string.Empty;
        }
    }
}
