using UnityEngine;

/// <summary>
/// Creates save data for slot 3 at start and on every frame.
/// </summary>
public class SaveCheater : MonoBehaviour {
	// Use this for initialization
	void Start () {
		AutoSaveManager.instance.CreateNewData(3);
	}
	
	// Update is called once per frame
	void Update () {
		AutoSaveManager.instance.CreateNewData(3);
	}
}
