/*
 * Lets a first-person player board and leave a plane. In each frame outside any vehicle, a short
 * ray from the player's view looks for a free plane and shows the Drive touch zone with the enter
 * image; pressing K then boards it. While in this plane, a tank or a turret, Drive shows the leave
 * image, but K leaves only when the vehicle is the plane. Entering and leaving switch the plane's
 * flight components, cameras and touch controls in opposite directions. A buffered RPC tells all
 * clients who is driving.
 */
using UnityEngine;
using System.Collections;

public class PlayerPlaneManager : MonoBehaviour {
	/// <summary>
	/// Set on entry and not cleared on leaving; LeaveVehicle relies on it still holding the boarded
	/// plane.
	/// </summary>
	GameObject plane;
	FPSController fpsController;
    public bool inVehicle;
    public Texture2D actionImg;
    public Texture2D leaveImg;

	void Start () {		
        fpsController = GetComponent<FPSController>();
    }
	
	void Update ()
	{
        // Being in a tank or turret also suppresses the boarding raycast.
        if (inVehicle || GetComponent<PlayerTankManager>().inVehicle || GetComponent<PlayerTurrentManager>().inVehicle )
        {
            TouchZone _actionZone = CFInput.ctrl.GetZone ("Drive");
			
				// Acts only while the zone's GUI is flagged disabled, swapping in the leave image
				// before showing it.
				if(_actionZone.disableGui)
				{
		        _actionZone.pressedImg = leaveImg;
        		_actionZone.releasedImg = leaveImg;


                _actionZone.Enable(true);
                _actionZone.EnableGUI();
	           	}
            // Only the plane is left here; in a tank or turret this branch just shows the leave
            // image.
            if (CFInput.GetKeyDown(KeyCode.K) && inVehicle)
            {
                LeaveVehicle();
                inVehicle = false;
            }
        }
        else
        {
            SendRaycast();
        }
	}
	
	void SendRaycast() {		
		Vector3 fpsRaycast = fpsController.firstPersonView.TransformDirection(Vector3.forward);		
		Vector3 fpsTransform = fpsController.firstPersonView.position;
		RaycastHit hit;
        // The ray starts one unit below the first-person view and runs forward for at most 4
        // units, so only a plane within reach triggers the prompt.
        if (Physics.Raycast(new Vector3(fpsTransform.x, fpsTransform.y-1.0f, fpsTransform.z), fpsRaycast, out hit, 4)) {
            // The ray can strike the plane root, tagged Plane, or one of its colliders, tagged
            // PlaneCol. For PlaneCol, the PlaneDriver is found on a parent, and that parent is
            // stored as the plane.
            if (hit.transform.tag == "Plane") {
                TouchZone _actionZone = CFInput.ctrl.GetZone ("Drive");
			
				// Both the prompt and boarding require driver to be null, so a plane that someone
				// is already flying cannot be selected.
				if(_actionZone.disableGui && hit.transform.gameObject.GetComponent<PlaneDriver>().driver == null)
				{
		        _actionZone.pressedImg = actionImg;
        		_actionZone.releasedImg = actionImg;


                _actionZone.Enable(true);
                _actionZone.EnableGUI();
	           	}
                if (CFInput.GetKeyDown(KeyCode.K) && hit.transform.gameObject.GetComponent<PlaneDriver>().driver == null)
                {
                    plane = hit.transform.gameObject;
                    EnterVehicle();
                    inVehicle = true;
                }
            }
            else
            if (hit.transform.tag == "PlaneCol")
            {
                TouchZone _actionZone = CFInput.ctrl.GetZone ("Drive");
			
				if(_actionZone.disableGui && hit.transform.gameObject.GetComponentInParent<PlaneDriver>().driver == null)
				{
		        _actionZone.pressedImg = actionImg;
        		_actionZone.releasedImg = actionImg;

                _actionZone.Enable(true);
                _actionZone.EnableGUI();
	           	}
                if (CFInput.GetKeyDown(KeyCode.K) && hit.transform.gameObject.GetComponentInParent<PlaneDriver>().driver == null)
                {
                    plane = hit.transform.gameObject.GetComponentInParent<PlaneDriver>().gameObject;
                    EnterVehicle();
                    inVehicle = true;
                }
            }
            
        }
        else
        {
            // A miss hides the Drive zone; a hit on any other tag leaves the zone as it was.
            TouchZone _actionZone = CFInput.ctrl.GetZone ("Drive");
			
			if(!_actionZone.disableGui)
			{
            _actionZone.Disable(true);
            _actionZone.DisableGUI();
           	}
        }
	}
	
	/// <summary>
	/// Waits 0.1 seconds, then switches the HUD to flight controls. It shows the throttle panel,
	/// the Walk and PlaneGas sticks and the leave image, and hides the on-foot buttons.
	/// </summary>
	IEnumerator ShowPlaneJoystick() {
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("RoomNGUI_Controller").GetComponent<RoomNGUI_Controller>().planeThrottle.SetActive(true);
		TouchStick planeMove = CFInput.ctrl.GetStick("Walk");
		planeMove.EnableGUI();
		TouchStick planeGas = CFInput.ctrl.GetStick("PlaneGas");
		planeGas.Enable();
		planeGas.EnableGUI();
		TouchZone _changeWeaponZone = CFInput.ctrl.GetZone("changeWeapon");
		_changeWeaponZone.DisableGUI();
		TouchZone _throwZone = CFInput.ctrl.GetZone("Throw");
		_throwZone.DisableGUI();
		TouchZone _jumpZone = CFInput.ctrl.GetZone("Jump");
		_jumpZone.DisableGUI();
		TouchZone _reloadZone = CFInput.ctrl.GetZone("Reload");
		_reloadZone.DisableGUI();
		TouchZone _aimZone = CFInput.ctrl.GetZone("Aim");
		_aimZone.DisableGUI();
        TouchZone _actionZone = CFInput.ctrl.GetZone ("Drive");
        _actionZone.pressedImg = leaveImg;
        _actionZone.releasedImg = leaveImg;
		_actionZone.EnableGUI();
		TouchZone _fireLeftZone = CFInput.ctrl.GetZone("FireLeft");
        _fireLeftZone.DisableGUI();
        _fireLeftZone.Disable();

	}
	
	/// <summary>
	/// Reverses the flight HUD after the same delay. The left-fire button returns only when the
	/// leftFireButton preference is 1.
	/// </summary>
	IEnumerator ShowPlayerJoystick() {
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("RoomNGUI_Controller").GetComponent<RoomNGUI_Controller>().planeThrottle.SetActive(false);
		TouchStick planeMove = CFInput.ctrl.GetStick("Walk");
		planeMove.DisableGUI();
		TouchStick planeGas = CFInput.ctrl.GetStick("PlaneGas");
		planeGas.Disable();
		planeGas.DisableGUI();
		TouchStick planeRudder = CFInput.ctrl.GetStick("PlaneRudder");
		planeRudder.DisableGUI();
		planeRudder.Disable();
		TouchZone _changeWeaponZone = CFInput.ctrl.GetZone("changeWeapon");
		_changeWeaponZone.EnableGUI();
		TouchZone _jumpZone = CFInput.ctrl.GetZone("Jump");
		_jumpZone.EnableGUI();
		TouchZone _reloadZone = CFInput.ctrl.GetZone("Reload");
		_reloadZone.EnableGUI();
		TouchZone _aimZone = CFInput.ctrl.GetZone("Aim");
		_aimZone.EnableGUI();
        if (PlayerPrefs.GetInt("leftFireButton") == 1)
        {
            TouchZone _fireLeftZone = CFInput.ctrl.GetZone("FireLeft");
            _fireLeftZone.Enable();
            _fireLeftZone.EnableGUI();
        }
	}
	
	/// <summary>
	/// Starts the HUD switch, then sends a buffered EnterVehicle RPC with this player's view ID and
	/// network player ID so players who join later also see the driver. Finally it enables the
	/// plane's control, engine, sound and physics components locally.
	/// </summary>
	void EnterVehicle() {
		StartCoroutine(ShowPlaneJoystick());
		plane.GetComponent<PhotonView>().RPC("EnterVehicle", PhotonTargets.AllBuffered, GetComponent<PhotonView>().viewID, PhotonNetwork.player.ID);
				
        plane.GetComponent<InputsManager>().enabled = true;
        plane.GetComponent<PlaneHitPlayer>().enabled = true;
		plane.GetComponent<PlaneInput>().enabled = true;
		plane.GetComponent<AircraftControl>().enabled = true;
		plane.GetComponent<AircraftSounds>().enabled = true;		
		plane.GetComponent<ControlAnimator>().enabled = true;
		plane.GetComponentInChildren<EnginesManager>().enabled = true;
		plane.GetComponentInChildren<FuelManager>().enabled = true;
		plane.GetComponentInChildren<Engine>().enabled = true;
		plane.GetComponentInChildren<EngineSound>().enabled = true;
		plane.GetComponentInChildren<EngineStarter>().enabled = true;
		plane.GetComponentInChildren<Prop>().enabled = true;
		foreach(VehicleWheel wheel in plane.GetComponentsInChildren<VehicleWheel>())		
			wheel.enabled = true;		
		foreach(RollSound rollSound in plane.GetComponentsInChildren<RollSound>())		
			rollSound.enabled = true;
		foreach(AudioSource source in plane.GetComponentsInChildren<AudioSource>())		
			source.enabled = true;
		foreach(Aerofoil aerofoil in plane.GetComponentsInChildren<Aerofoil>())		
			aerofoil.enabled = true;
		foreach(AerofoilSounds aerofoilSound in plane.GetComponentsInChildren<AerofoilSounds>())
			aerofoilSound.enabled = true;
			
			
		// Turning off the player camera and FPS controller lets the plane camera and its audio
		// listener take over view and sound.
		fpsController.playerCamera.gameObject.SetActive(false);	
		
		fpsController.enabled = false;
		
		plane.transform.FindChild("PlaneCamera").GetComponent<Camera>().enabled = true;
		plane.transform.FindChild("PlaneCamera").GetComponent<AudioListener>().enabled = true;

  		RoomNGUI_Controller.currentCamera = plane.transform.FindChild("PlaneCamera").GetComponent<Camera>().gameObject;
        RoomNGUI_Controller.ChangeCamera(plane.transform.FindChild("PlaneCamera").GetComponent<Camera>().transform);
	}


	/// <summary>
	/// Mirrors EnterVehicle in reverse, sending a buffered LeaveVehicle RPC that carries only the
	/// player's view ID.
	/// </summary>
	public void LeaveVehicle() {
		StartCoroutine(ShowPlayerJoystick());
		plane.GetComponent<PhotonView>().RPC("LeaveVehicle", PhotonTargets.AllBuffered, GetComponent<PhotonView>().viewID);
        
		
		plane.GetComponent<InputsManager>().enabled = false;
		plane.GetComponent<PlaneHitPlayer>().enabled = false;
		plane.GetComponent<PlaneInput>().enabled = false;
		plane.GetComponent<AircraftControl>().enabled = false;
		plane.GetComponent<AircraftSounds>().enabled = false;		
		plane.GetComponent<ControlAnimator>().enabled = false;
		plane.GetComponentInChildren<EnginesManager>().enabled = false;
		plane.GetComponentInChildren<FuelManager>().enabled = false;
		plane.GetComponentInChildren<Engine>().enabled = false;
		plane.GetComponentInChildren<EngineSound>().enabled = false;
		plane.GetComponentInChildren<EngineStarter>().enabled = false;
		plane.GetComponentInChildren<Prop>().enabled = false;
		foreach(VehicleWheel wheel in plane.GetComponentsInChildren<VehicleWheel>())		
			wheel.enabled = false;		
		foreach(RollSound rollSound in plane.GetComponentsInChildren<RollSound>())		
			rollSound.enabled = false;
		foreach(AudioSource source in plane.GetComponentsInChildren<AudioSource>())		
			source.enabled = false;
		foreach(Aerofoil aerofoil in plane.GetComponentsInChildren<Aerofoil>())		
			aerofoil.enabled = false;
		foreach(AerofoilSounds aerofoilSound in plane.GetComponentsInChildren<AerofoilSounds>())
			aerofoilSound.enabled = false;
			
		// Every child AudioSource was turned off above, so this one must be re-enabled afterwards;
		// the order matters.
		plane.transform.FindChild("FireSystem").GetComponent<AudioSource>().enabled = true;
		
		fpsController.playerCamera.gameObject.SetActive(true);	
		
		fpsController.enabled = true;
		
		plane.transform.FindChild("PlaneCamera").GetComponent<Camera>().enabled = false;
		plane.transform.FindChild("PlaneCamera").GetComponent<AudioListener>().enabled = false;
		
        // Drive is hidden here, and SendRaycast shows it again with the enter image once a free
        // plane is in reach.
        TouchZone _actionZone = CFInput.ctrl.GetZone ("Drive");
        _actionZone.Disable(true);
        _actionZone.DisableGUI();
        
        
        RoomNGUI_Controller.currentCamera = fpsController.playerCamera.gameObject;
  		RoomNGUI_Controller.ChangeCamera(fpsController.playerCamera);
		
	}
}
