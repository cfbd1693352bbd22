/*
 * Keeps one table per data kind, keyed by entity name. For GetValue, each entity is itself a
 * dictionary of attribute names to values. Each subclass only starts with an empty dictionary and
 * reports its own type through GetDataBaseType; SetData replaces the whole table at once.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class DataBase {
    /// <summary>
    /// SetData stores the caller's dictionary reference rather than a copy, so later changes to it
    /// are visible here. DataBase alone leaves this null until SetData is called.
    /// </summary>
    protected Dictionary<string, object> data;

    public void SetData(Dictionary<string, object> value)
    {
        this.data = value;
    }

    // key - data - string(엔티티 단위 키값), object(엔티티의 어트리뷰트 값)
    public object GetData(string key)
    {
        // A missing key throws KeyNotFoundException; call KeyCheck first when the key may be
        // absent.
        return this.data[key];
    }


    // key - data - string(엔티티 단위 키값), string(엔티티 내 개별 값 키값)
    public object GetValue(string key, string valueKey)
    {

        // The entity must be a Dictionary<string, object>, or the cast throws
        // InvalidCastException; a missing valueKey throws as in GetData.
        Dictionary<string, object> dic = (Dictionary<string, object>)this.data[key];
        return dic[valueKey];
    }

    public bool KeyCheck(string key)
    {
        return data.ContainsKey(key);
    }

    public int CountKey()
    {
        return data.Count;
    }

    // Key count
    public string GetKey(int index)
    {
        int idxKey = 0;
        foreach (KeyValuePair<string, object> kv in data)
        {
            // 입력받은 키와 현재 인덱스가 맞으면 키값을 돌려준다.
            if (index == idxKey)
            {
                return kv.Key;
            }
            // 맞지 않으면 인덱스를 증가시키고 다시 비교.
            ++idxKey;
        }
        // 없으면 문자열 공백을 반환
        return string.Empty;
    }

    /// <summary>
    /// The base returns null, and each subclass returns its own type, so null means a plain
    /// DataBase.
    /// </summary>
    public virtual System.Type GetDataBaseType()
    {
        return null;
    }

}

/// <summary>
/// Each subclass below follows the same pattern: an empty table ready for SetData, plus its own
/// type from GetDataBaseType.
/// </summary>
public class ObjectList : DataBase
{
    public ObjectList()
    {
        this.data = new Dictionary<string, object>();
    }

    public override System.Type GetDataBaseType()
    {
        return typeof(ObjectList);
    }
}

public class MultiConditionList : DataBase
{
    public MultiConditionList()
    {
        this.data = new Dictionary<string, object>();
    }
    
    public override System.Type GetDataBaseType()
    {
        return typeof(MultiConditionList);
    }
}

public class MultiActionList : DataBase
{    
    public MultiActionList()
    {
        this.data = new Dictionary<string, object>();
    }    
    
    public override System.Type GetDataBaseType()
    {
        return typeof(MultiActionList);
    }
}

public class ObjectState : DataBase
{
    public ObjectState()
    {
        this.data = new Dictionary<string, object>();
    }

    public override System.Type GetDataBaseType()
    {
        return typeof(ObjectState);
    }
}

public class InfoText : DataBase
{
    public InfoText()
    {
        this.data = new Dictionary<string, object>();
    }

    public override System.Type GetDataBaseType()
    {
        return typeof(InfoText);
    }
}

public class Dialog : DataBase
{
    public Dialog()
    {
        this.data = new Dictionary<string, object>();
    }

    public override System.Type GetDataBaseType()
    {
        return typeof(Dialog);
    }
}

public class ChapterInfo : DataBase
{
    public ChapterInfo()
    {
        this.data = new Dictionary<string, object>();
    }

    public override System.Type GetDataBaseType()
    {
        return typeof(ChapterInfo);
    }
}

public class GameText : DataBase
{
    public GameText()
    {
        this.data = new Dictionary<string, object>();
    }

    public override System.Type GetDataBaseType()
    {
        return typeof(GameText);
    }
}

public class NameText : DataBase
{
    public NameText()
    {
        this.data = new Dictionary<string, object>();
    }

    public override System.Type GetDataBaseType()
    {
        return typeof(NameText);
    }
}

public class ItemList : DataBase
{
    public ItemList()
    {
        this.data = new Dictionary<string, object>();
    }

    public override System.Type GetDataBaseType()
    {
        return typeof(ItemList);
    }
}

public class NarrationList : DataBase
{
    public NarrationList()
    {
        this.data = new Dictionary<string, object>();
    }

    public override System.Type GetDataBaseType()
    {
        return typeof(NarrationList);
    }
}
public class QuestList : DataBase
{
    public QuestList()
    {
        this.data = new Dictionary<string, object>();
    }

    public override System.Type GetDataBaseType()
    {
        return typeof(QuestList);
    }
}
public class HintList : DataBase
{
    public HintList()
    {
        this.data = new Dictionary<string, object>();
    }

    public override System.Type GetDataBaseType()
    {
        return typeof(HintList);
    }
}
