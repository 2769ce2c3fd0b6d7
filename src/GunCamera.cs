/*
 * Copies the parent camera's field of view to this camera every frame, so both zoom together.
 */
using UnityEngine;

public class GunCamera : MonoBehaviour {

	private Camera parentCam;
	private Camera thisCam;
	
	void Start ()
	{
		thisCam = GetComponent<Camera> ();
		parentCam = transform.parent.GetComponent<Camera> ();
	}

	void Update ()
	{
		thisCam.fieldOfView = parentCam.fieldOfView;
	}
}
