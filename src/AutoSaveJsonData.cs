/*
 * Serializable record whose key-value and single-value arrays, plus chapter, scene and music
 * strings, form one auto-save for JSON conversion.
 */
using UnityEngine;

[System.Serializable]
public class AutoSaveJsonData
{
	public string IsExistData = "";

	public DictionaryForJson[] objActiveData;

	public ListForJson[] objMoveData;

	public DictionaryForJson[] zoomInData;

	public DictionaryForJson[] minigameData;
	

	public ListForJson[] itemData;


	public ListForJson[] routeData;

	public string currentChapter = "";

	public string currentScene = "";
	
	public string startScene= "";
	
	public string bgm = "";

}
