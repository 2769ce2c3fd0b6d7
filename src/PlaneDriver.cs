/*
 * Hands a networked plane between players through Photon RPCs. EnterVehicle records the driver,
 * transfers ownership and shows the vehicle UI after a delay. LeaveVehicle returns the driver to
 * the spawn point, and ResetVehicle frees the plane and disables its flight, engine and sound
 * components. driver, isFree and lastViewID are shared by these RPCs and by Update, where the
 * master client resets an occupied plane whose driver has disappeared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaneDriver : MonoBehaviour 
{
	public GameObject driver;
	public Transform spawnPoint=null;

	VehicleUIManager vehicleUI=null;
	/// <summary>
	/// 123456 means no enter or leave has happened since the last reset. While lastViewID holds it,
	/// Update takes no action.
	/// </summary>
	int lastViewID=123456;
	bool isFree=true;

	void Start()
	{
		vehicleUI=GetComponent<VehicleUIManager>();	

		StartCoroutine(checkDriver());
	}

	void Update()
	{
		if(lastViewID!=123456)
		{
			// Unity treats a destroyed driver object as null, so this catches a driver who
			// vanished without leaving. AllBuffered also replays the reset to players who join
			// later. Once ResetVehicle runs, the restored 123456 stops further sends.
			if(!isFree && driver==null && PhotonNetwork.isMasterClient)
			{
				GetComponent<PhotonView>().RPC("ResetVehicle",PhotonTargets.AllBuffered);
			}
		}
	}

	void SetUI()
	{
		StartCoroutine(setUIprocess());
	}

	IEnumerator setUIprocess()
	{
		// The one-second wait plus this null check skip the UI setup if the driver left or was
		// destroyed in the meantime.
		yield return new WaitForSeconds(1);
		if(driver==null) yield break;
		
		vehicleUI=GetComponent<VehicleUIManager>();

		vehicleUI.lbl_name.text=driver.name;
		vehicleUI.rankIcon.spriteName=driver.GetComponent<PlayerUIManager>().rankIcon.spriteName;
		vehicleUI.lbl_health.text = GetComponent<PlaneMoveNetwork>().planeHealth+"";
		vehicleUI.healthScale=vehicleUI.healthBar.transform.localScale;
		// The health bar's x scale is planeHealth divided by maxHealth, the share of health left.
		vehicleUI.healthScale.x = GetComponent<PlaneMoveNetwork>().planeHealth/GetComponent<PlaneMoveNetwork>().maxHealth;
		vehicleUI.healthBar.transform.localScale = vehicleUI.healthScale;
		
		vehicleUI.uiWindow.SetActive(true);

		// Only the owner also gets the vehicle HUD, and EnterVehicle makes the entering player the
		// owner.
		if(GetComponent<PhotonView>().isMine)
		{
			vehicleUI.ngui_ui.img_Vehicle.spriteName="Plane";
			vehicleUI.ngui_ui.lbl_VehicleHealth.text = GetComponent<PlaneMoveNetwork>().planeHealth+"";
			vehicleUI.ngui_ui.vehicleHealthBar.transform.localScale = vehicleUI.healthScale;
		}
		
		vehicleUI.SetUIColor();
	}

	[PunRPC]
	public void ResetVehicle()
	{
		driver=null;
		isFree=true;
		lastViewID=123456;
		vehicleUI.uiWindow.SetActive(false);
		
		GetComponent<InputsManager>().enabled=false;
		GetComponent<PlaneHitPlayer>().enabled=false;
		GetComponent<PlaneInput>().enabled=false;
		GetComponent<AircraftControl>().enabled=false;
		GetComponent<AircraftSounds>().enabled=false;
		GetComponent<ControlAnimator>().enabled=false;
		
		GetComponentInChildren<EnginesManager>().enabled=false;
		GetComponentInChildren<FuelManager>().enabled=false;
		GetComponentInChildren<Engine>().enabled=false;
		GetComponentInChildren<EngineSound>().enabled=false;
		GetComponentInChildren<EngineStarter>().enabled=false;
		GetComponentInChildren<Prop>().enabled=false;
		
		VehicleWheel[] wheel = GetComponentsInChildren<VehicleWheel>();
		foreach(VehicleWheel thisWheel in wheel)
		{
			thisWheel.enabled=false;
		}
		
		RollSound[] rollSound = GetComponentsInChildren<RollSound>();
		foreach(RollSound rSound in rollSound)
		{
			rSound.enabled=false;
		}
		
		AudioSource[] aSources = GetComponentsInChildren<AudioSource>();
		foreach(AudioSource sSource in aSources)
		{
			sSource.enabled=false;
		}
		
		Aerofoil[] aerofoils= GetComponentsInChildren<Aerofoil>();
		foreach(Aerofoil air in aerofoils)
		{
			air.enabled=false;
		}
		
		AerofoilSounds[] airSound = GetComponentsInChildren<AerofoilSounds>();
		foreach(AerofoilSounds aSound in airSound)
		{
			aSound.enabled=false;
		}
		
		// This runs after the AudioSource loop, which also turned this source off. Re-enabling it
		// keeps the fire system audible on an empty plane.
		transform.FindChild("FireSystem").GetComponent<AudioSource>().enabled=true;
	}


	[PunRPC]
	public void EnterVehicle(int viewId, int playerId)
	{
		driver = PhotonView.Find(viewId).gameObject;

		GetComponent<PhotonView>().TransferOwnership(playerId);

		// Other clients only hide the driver's "son" child. The entering player's own client
		// instead turns on the plane's physics and lifts the driver to height 1000, keeping x and
		// z.
		if(!PhotonView.Find(viewId).isMine)
		{
			PhotonView.Find(viewId).gameObject.transform.Find("son").gameObject.SetActive(false);//Hide driver
		}
		else//Local user entering
		{
			GetComponent<Rigidbody>().isKinematic=false;
			GetComponent<Rigidbody>().useGravity=true;

			//Fix weird parent issue
			Vector3 initialPos = driver.transform.position;

			Vector3 newPos = new Vector3(initialPos.x, 1000, initialPos.z);

			driver.transform.position = newPos;

			//Turn on movement
			driver.GetComponent<FPSController>().gravity = -1f;
		}

		SetUI();//SET UI	
		
		isFree=false;
		lastViewID = viewId;
	}
	
	[PunRPC]
	public void LeaveVehicle(int viewId)
	{
	
		// Only the leaving player's client hides the HUD, moves the driver to spawnPoint and sets
		// gravity back to 3.
		if(PhotonView.Find(viewId).isMine)
		{
			vehicleUI.ngui_ui.vehicleUI.SetActive(false);
            driver.transform.position = spawnPoint.position;
            driver.GetComponent<FPSController>().gravity = 3f;
		}
		
		driver=null;

		// driver is already null at this point, so this branch looks the player up again by
		// viewId.
		if(!PhotonView.Find(viewId).isMine)
		{
			PhotonView.Find(viewId).gameObject.transform.Find("son").gameObject.SetActive(true);//Show Driver
		}
		
		vehicleUI.uiWindow.SetActive(false);
		isFree = true;
		// lastViewID keeps the leaver's id here. Because isFree is true, Update still sends no
		// reset.
		lastViewID=viewId;

		//Show parachute
		PhotonView.Find(viewId).gameObject.transform.Find("Parachute").gameObject.SetActive(true);

	}

	/// <summary>
	/// Two seconds after Start, hides the driver's "son" child if a driver has already been set on
	/// this client.
	/// </summary>
	IEnumerator checkDriver()
	{
		yield return new WaitForSeconds(2);
		if(driver!=null)
		{
			driver.transform.Find("son").gameObject.SetActive(false);		
		}
	}

}
