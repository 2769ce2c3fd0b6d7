/*
 * Starts and stops Everyplay recording from two UI buttons, swapping which button is visible and
 * opening the sharing dialog once a recording stops.
 */
using UnityEngine;

public class RecordGamePlay : MonoBehaviour {

	public GameObject btn_StartRecord;
    public GameObject btn_StopRecord;
    


    public void OnReadyForRecording(bool enabled)
    {
    }

	void Start () {
		
        btn_StartRecord.SetActive(true);

        
	}

    public void Record()
    {
        Everyplay.StartRecording();
        btn_StartRecord.SetActive(false);
        btn_StopRecord.SetActive(true);

    }
    public void StopRecord()
    {
	    
        Everyplay.StopRecording();
        btn_StartRecord.SetActive(true);
        btn_StopRecord.SetActive(false);
        Everyplay.ShowSharingModal();
    }
}
