using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Spins the object 10 degrees clockwise around Z per physics step, so speed follows the fixed
/// timestep rather than frame rate.
/// </summary>
public class Rotater : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void FixedUpdate () {
		gameObject.transform.Rotate(new Vector3(0,0,-10));
	}
}
