/*
 * Deactivates its object at start when the user has ad removal.
 */
using UnityEngine;
using UnityEngine.UI;


public class HideWhenAdRemoved : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (Core.instance.user.CurrentRemoveAD)
			this.gameObject.SetActive (false);
	}
}
