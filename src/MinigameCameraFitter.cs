/*
 * At start, applies the set orthographic size or field of view only when height over width is at
 * least 0.74, e.g. 1536/2048 = 0.75.
 */
using UnityEngine;

public class MinigameCameraFitter : MonoBehaviour {

	public float Size;
	public float FieldOfView;
	public bool IsOrthographic;

	private Camera camera;

	// Use this for initialization
	public void Start () {
		camera = gameObject.GetComponent<Camera>();

		if(Screen.height/(float)Screen.width >= 0.74f)
		{
			if(IsOrthographic)
			{
				camera.orthographicSize = Size;
			}
			else
			{
				camera.fieldOfView = FieldOfView;
			}
		}
	}
	
}
