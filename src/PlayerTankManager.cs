/*
 * Switches the local player between on-foot and tank control. On foot, Update raycasts ahead for a
 * driverless tank, shows the Drive touch zone with the action image, and on K enters the tank.
 * Entering buffers an EnterVehicle RPC on the tank, enables its input components, and moves the
 * view to the tank camera. While this or the plane or turret manager reports a vehicle, the Drive
 * zone shows the leave image, but K leaves only when this component's own flag is set. The
 * joystick coroutines toggle which touch controls are visible for each mode.
 */
using UnityEngine;
using System.Collections;

public class PlayerTankManager : MonoBehaviour
{
	/// <summary>
	/// Set by the raycast just before entering; LeaveVehicle acts on it, so it must already be
	/// assigned.
	/// </summary>
	RTCTankController rtc;
	FPSController fpsController;
	public bool inVehicle;

	public Texture2D actionImg;
	public Texture2D leaveImg;

	// Use this for initialization
	void Start ()
	{
		fpsController = GetComponent<FPSController>();

		// Starts in on-foot mode, hiding the plane sticks and showing the foot controls.
		StartCoroutine(ShowPlayerJoystick());
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Any vehicle flag suppresses the raycast, so no tank prompt appears while in a plane or
		// turret.
		if (inVehicle || GetComponent<PlayerPlaneManager>().inVehicle || GetComponent<PlayerTurrentManager>().inVehicle)
		{

			TouchZone tz = CFInput.ctrl.GetZone("Drive");
			// Reconfigures the zone only while its GUI is hidden, so this does not repeat every
			// frame.
			if (tz.disableGui)
			{
				tz.pressedImg = leaveImg;
					tz.releasedImg = leaveImg;
                    tz.Enable(true);
					tz.EnableGUI();
			}
			
			if(CFInput.GetKeyDown(KeyCode.K) && inVehicle)
			{
				LeaveVehicle();
				// LeaveVehicle does not clear the flag itself; this line does.
				inVehicle = false;
			}
		} else {
			SendRaycast ();
		}
	}
	
	void SendRaycast()
	{
		Vector3 forward = fpsController.firstPersonView.TransformDirection (Vector3.forward);
		Vector3 playerPos = fpsController.firstPersonView.position;
		RaycastHit hit;
		
		// The ray starts one unit below the first-person view and reaches 4 units.
		if (Physics.Raycast (new Vector3(playerPos.x, playerPos.y-1f, playerPos.z), forward, out hit, 4f))
		{
			if(hit.collider.gameObject.tag == "Tank")
			{	
				TouchZone tz = CFInput.ctrl.GetZone("Drive");
				// The prompt appears only when the tank's driver slot is empty.
				if(tz.disableGui && hit.collider.gameObject.GetComponentInParent<TankDriver>().driver == null)
				{
					tz.pressedImg = actionImg;
					tz.releasedImg = actionImg;
					tz.Enable(true);
					tz.EnableGUI();
				}
				
				if(CFInput.GetKeyDown(KeyCode.K) && hit.collider.gameObject.GetComponentInParent<TankDriver>().driver == null)
				{
					// The controller is taken from the hit object's parents and stored before
					// EnterVehicle, which uses it.
					rtc = hit.transform.gameObject.GetComponentInParent<RTCTankController>();
					EnterVehicle ();
					inVehicle = true;
				}
			}
		}else{
			// When nothing is hit within range, a visible Drive zone is hidden again.
			TouchZone tz = CFInput.ctrl.GetZone("Drive");
			if(!tz.disableGui)
			{
				tz.Disable(true);
				tz.DisableGUI();
			}
		}
	}
	
	
	IEnumerator ShowTankJoystick ()
	{
		// Runs 0.1 s after being started, then hides the foot controls and shows Drive as the
		// leave button.
		yield return new WaitForSeconds(0.1f);
		
		TouchZone changeWeaponZone = CFInput.ctrl.GetZone("changeWeapon");
		changeWeaponZone.DisableGUI();
		
		TouchZone throwZone = CFInput.ctrl.GetZone("Throw");
		throwZone.DisableGUI();
		
		TouchZone jumpZone = CFInput.ctrl.GetZone("Jump");
		jumpZone.DisableGUI();
		
		TouchZone reloadZone = CFInput.ctrl.GetZone("Reload");
		reloadZone.DisableGUI();
		
		TouchZone aimZone = CFInput.ctrl.GetZone("Aim");
		aimZone.DisableGUI();
		
		TouchZone driveZone = CFInput.ctrl.GetZone("Drive");
		driveZone.pressedImg = leaveImg;
		driveZone.releasedImg = leaveImg;
		driveZone.EnableGUI();
		
		TouchZone fireLeftZone = CFInput.ctrl.GetZone("FireLeft");
		fireLeftZone.DisableGUI();
		// The left fire zone is both hidden and disabled, so it stops taking input.
		fireLeftZone.Disable();
	}
	
	IEnumerator ShowPlayerJoystick ()
	{
		yield return new WaitForSeconds(0.1f);



		TouchStick tStickGas = CFInput.ctrl.GetStick("PlaneGas");
		tStickGas.Disable();
		tStickGas.DisableGUI();

		TouchStick tStickRudder = CFInput.ctrl.GetStick("PlaneRudder");
		tStickRudder.DisableGUI();
		tStickRudder.Disable();

		TouchZone changeWeaponZone = CFInput.ctrl.GetZone("changeWeapon");
		changeWeaponZone.EnableGUI();
		
		TouchZone jumpZone = CFInput.ctrl.GetZone("Jump");
		jumpZone.EnableGUI();
		
		TouchZone reloadZone = CFInput.ctrl.GetZone("Reload");
		reloadZone.EnableGUI();
		
		TouchZone aimZone = CFInput.ctrl.GetZone("Aim");
		aimZone.EnableGUI();

		// The left fire button is shown only when the preference equals 1; otherwise its state is
		// left unchanged.
		if( PlayerPrefs.GetInt("leftFireButton") == 1)
		{


		TouchZone fireLeftZone = CFInput.ctrl.GetZone("FireLeft");
		fireLeftZone.Enable();
		fireLeftZone.EnableGUI();
		}
	}

	
	void EnterVehicle(){
		StartCoroutine(ShowTankJoystick());
		fpsController.firstPersonView.GetComponent<PlayerWeapons>().CancelAim();
		// AllBuffered also delivers the driver's view ID and player ID to players who join later.
		rtc.gameObject.GetComponent<PhotonView>().RPC("EnterVehicle", PhotonTargets.AllBuffered, GetComponent<PhotonView>().viewID, PhotonNetwork.player.ID);

		rtc.gameObject.GetComponentInChildren<TankGunInput>().enabled = true;
		rtc.gameObject.GetComponent<TankInput>().enabled = true;
		rtc.gameObject.GetComponent<TankHitPlayer>().enabled = true;
		// Turning off the first-person camera and controller leaves input to the tank components
		// only.
		fpsController.playerCamera.gameObject.SetActive(false);
		fpsController.enabled = false;
		RTCCamera playerCarCamera = GameObject.Find("RTCMain Camera").GetComponent<RTCCamera>();
		playerCarCamera.tank = rtc.gameObject.transform;
		playerCarCamera.tankCamera.SetActive(true);
		
		RoomNGUI_Controller.currentCamera = GameObject.Find("RTCMain Camera").GetComponent<RTCCamera>().tankCamera;
		RoomNGUI_Controller.ChangeCamera (GameObject.Find("RTCMain Camera").GetComponent<RTCCamera>().tankCamera.transform);
	}
	
	
	public void LeaveVehicle(){
		StartCoroutine(ShowPlayerJoystick());
		// Also buffered, so late joiners see the tank vacated after the earlier enter call.
		rtc.gameObject.GetComponent<PhotonView>().RPC("LeaveVehicle", PhotonTargets.AllBuffered, GetComponent<PhotonView>().viewID);

		rtc.gameObject.GetComponentInChildren<TankGunInput>().enabled = false;
		rtc.gameObject.GetComponent<TankInput>().enabled = false;
		rtc.gameObject.GetComponent<TankHitPlayer>().enabled = false;
		fpsController.playerCamera.gameObject.SetActive(true);
		fpsController.enabled = true;
		RTCCamera playerCarCamera = GameObject.Find("RTCMain Camera").GetComponent<RTCCamera>();
		playerCarCamera.tankCamera.SetActive(false);
		
		TouchZone tz = CFInput.ctrl.GetZone("Drive");
		// Hides Drive until the next raycast finds a tank.
		tz.Disable(true);
		tz.DisableGUI();
		
		RoomNGUI_Controller.currentCamera = fpsController.playerCamera.gameObject;
		RoomNGUI_Controller.ChangeCamera (fpsController.playerCamera);
	}
}
