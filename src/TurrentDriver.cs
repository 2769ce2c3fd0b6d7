/*
 * Tracks who occupies a networked turret and keeps every client in step through Photon RPCs.
 * EnterVehicle records the driver's object and hands turret ownership to the entering player.
 * Other clients hide the driver's "son" child, while the local driver is lifted high with changed
 * gravity, and the nameplate and health UI are filled one second later. LeaveVehicle and
 * ResetVehicle clear the driver and hide the UI. The driver, isFree and lastViewID fields are the
 * shared state these paths read and write.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TurrentDriver : MonoBehaviour {

	public GameObject driver;
	public Transform spawnPoint;
	VehicleUIManager vehicleUI;
	/// <summary>
	/// 123456 marks that no occupant is recorded; EnterVehicle replaces it with the driver's view
	/// ID and ResetVehicle puts it back.
	/// </summary>
	int lastViewID = 123456;
	bool isFree = true;
	// Use this for initialization
	void Start () {
        vehicleUI = GetComponent<VehicleUIManager>();
        StartCoroutine(checkDriver());
	}
	
	// Update is called once per frame
	void Update () {
        // If a driver was set and its object was then destroyed without LeaveVehicle, isFree stays
        // false while driver is null. Only the master client then broadcasts the reset, and it is
        // buffered so players who join later also see the seat as free.
        if (lastViewID != 123456 && !isFree && driver == null)
        {
            if (PhotonNetwork.isMasterClient)
            {
                GetComponent<PhotonView>().RPC("ResetVehicle", PhotonTargets.AllBuffered);
            }
        }
	}

    void SetUI()
    {
        StartCoroutine(setUIprocess());

    }
    IEnumerator setUIprocess()
    {
        // Waits one second before filling the UI; if the driver has left by then, the UI is left
        // untouched.
        yield return new WaitForSeconds(1);
        if (driver == null) yield break;

        vehicleUI = GetComponent<VehicleUIManager>();
        vehicleUI.lbl_name.text = driver.name;
        vehicleUI.rankIcon.spriteName = driver.GetComponent<PlayerUIManager>().rankIcon.spriteName;
        vehicleUI.lbl_health.text = GetComponent<TurrentNetworkMove>().turrentHealth.ToString();
        vehicleUI.healthScale = vehicleUI.healthBar.transform.localScale;
        // Bar width is the health fraction, e.g. 50 health of 200 max gives a scale x of 0.25.
        vehicleUI.healthScale.x = GetComponent<TurrentNetworkMove>().turrentHealth / GetComponent<TurrentNetworkMove>().maxHealth;
        vehicleUI.healthBar.transform.localScale = vehicleUI.healthScale;
        vehicleUI.uiWindow.SetActive(true);

        if(GetComponent<PhotonView>().isMine)
        {
            vehicleUI.ngui_ui.img_Vehicle.spriteName = "Turret";
            vehicleUI.ngui_ui.lbl_VehicleHealth.text = GetComponent<TurrentNetworkMove>().turrentHealth.ToString();
            vehicleUI.ngui_ui.vehicleHealthBar.transform.localScale = vehicleUI.healthScale;
        }

        vehicleUI.SetUIColor();       

    }

    [PunRPC]
    public void EnterVehicle(int viewId, int playerId)
    {
        driver = PhotonView.Find(viewId).gameObject;
        GetComponent<PhotonView>().TransferOwnership(playerId);
        if (!PhotonView.Find(viewId).isMine)
        {
            PhotonView.Find(viewId).gameObject.transform.Find("son").gameObject.SetActive(false);
        }
        else
        {
            Transform tr = PhotonView.Find(viewId).gameObject.transform;
            Vector3 pos = tr.position;
            Vector3 newPos = new Vector3(pos.x, 1000, pos.z);
            tr.position = newPos;
            tr.gameObject.GetComponent<FPSController>().gravity = -1;
        }
        SetUI();
        isFree = false;
        lastViewID = viewId;
    }
    [PunRPC]
    public void ResetVehicle( /*player exit*/)
    {
        driver = null;
        isFree = true;
        lastViewID = 123456;
        vehicleUI.uiWindow.SetActive(false);
        GetComponent<TurrentSystem>().enabled = false;
    }
    [PunRPC]
    public void LeaveVehicle(int viewId /*for not mine player*/)
    {
        if (PhotonView.Find(viewId).isMine)
        {
            vehicleUI.ngui_ui.vehicleUI.SetActive(false);
            driver.transform.position = spawnPoint.position;
            driver.GetComponent<FPSController>().gravity = 20;
        }
        driver = null;
        if (!PhotonView.Find(viewId).isMine)
        {
            PhotonView.Find(viewId).gameObject.transform.Find("son").gameObject.SetActive(true);
        }
        vehicleUI.uiWindow.SetActive(false);
        isFree = true;
        lastViewID = viewId;
    }
    IEnumerator checkDriver()
    {
        yield return new WaitForSeconds(2);

        if (driver != null)
        {
            driver.transform.Find("son").gameObject.SetActive(false);
        }
    }
}
