using UnityEngine;

/// <summary>
/// Placeholder component with empty lifecycle methods; attaching it has no effect.
/// </summary>
public class HintAdNotifier : MonoBehaviour {
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
