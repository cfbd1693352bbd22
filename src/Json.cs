/*
 * Wraps JsonFx to turn a string-keyed dictionary into JSON text, and JSON text back into such a
 * dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class Json
{  
    public static string Write(Dictionary<string, object> dc)
    {
        return JsonWriter.Serialize(dc);
    }

    public static Dictionary<string, object> Read(string json)
    {
        return JsonReader.Deserialize<Dictionary<string, object>>(json);
    }
}
