using UnityEngine;

public class PlanePlayerController : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Engine handling is switched off when this controller starts.
		GetComponent<EnginesManager>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {

	}
}
