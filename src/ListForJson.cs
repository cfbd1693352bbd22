/// <summary>
/// Serializable wrapper around one string for JSON arrays.
/// </summary>
[System.Serializable]
public class ListForJson
{
	public string value;
	
	public ListForJson(string _value)
	{
		value = _value;
	}
}
