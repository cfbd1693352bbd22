/*
 * Hides the phone button, and hides the storage and permission buttons once Android storage write
 * access is granted, checking at start, every frame and after the user allows.
 */
using UnityEngine;

public class PermissionManager : MonoBehaviour {

	public GameObject ButtonPhone;
	public GameObject ButtonStorage;
	public GameObject ButtonPermssion;

	// Use this for initialization
	void Start () {
		Init ();
	}
	
	// Update is called once per frame
	void Update () {
		Init ();
	}

	public void Init()
	{
		ButtonPhone.SetActive (false);

		if (UniAndroidPermission.IsPermitted (AndroidPermission.WRITE_EXTERNAL_STORAGE))
		{
			ButtonStorage.SetActive (false);
			ButtonPermssion.SetActive (false);
		}
	}

    public void RequestPermissionStorage()
    {       
		UniAndroidPermission.RequestPermission (
			AndroidPermission.WRITE_EXTERNAL_STORAGE,
			OnAllow,
			OnDeny,
			OnDenyAndNeverAskAgain
		);
	}

	private void OnAllow()
	{
		Init ();
	}

	/// <summary>
	/// Both deny outcomes change nothing, so the buttons stay visible.
	/// </summary>
	private void OnDeny()
	{
	}

	private void OnDenyAndNeverAskAgain()
	{
	}
}
