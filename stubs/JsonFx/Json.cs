// Stand-in for the JsonFx.Json plug-in: reads and writes JSON by handing on to Newtonsoft.Json.
// Objects come back as Dictionary<string, object>, arrays as object[], whole numbers as int when
// they fit, as the game's tables expect.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        public static T Deserialize<T>(string json)
        {
            object value = Plain(JToken.Parse(json));
            return value is T t ? t : JToken.FromObject(value).ToObject<T>();
        }

        static object Plain(JToken token)
        {
            switch (token)
            {
                case JObject o: return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JArray a: return a.Select(Plain).ToArray();
                case JValue v when v.Type == JTokenType.Integer:
                    long l = v.Value<long>();
                    return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                case JValue v: return v.Value;
            }
            return null;
        }
    }

    public static class JsonWriter
    {
        public static string Serialize(object value) => JsonConvert.SerializeObject(value);
    }
}
