/// <summary>
/// Serializable key and value string pair for JSON arrays.
/// </summary>
[System.Serializable]
public class DictionaryForJson
{
	public string key;
	public string value;
	
	public DictionaryForJson(string _key, string _value)
	{
		key = _key;
		value = _value;
	}
}
