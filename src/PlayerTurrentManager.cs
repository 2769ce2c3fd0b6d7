/*
 * Lets a first-person player mount and dismount a networked turret. Each frame while on foot, a
 * short ray from the player's view looks for a turret collider. On an unoccupied turret, the
 * shared "Drive" touch zone shows the enter image, and pressing K records that turret and enters
 * it. While in this turret, or in a tank or plane tracked by sibling manager components, the same
 * zone shows the leave image, but K dismounts only from the turret. Entering and leaving send
 * buffered RPCs, swap the live camera and audio listener, toggle the turret's control script, and
 * re-layout the touch controls after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerTurrentManager : MonoBehaviour {
	GameObject turrent;
	FPSController fpsController;
	/// <summary>
	/// Set right after EnterVehicle and cleared right after LeaveVehicle; turrent must hold the
	/// entered turret while this is true, because LeaveVehicle reads it.
	/// </summary>
	public bool inVehicle;
	public Texture2D actionImg;
	public Texture2D leaveImg;
	// Use this for initialization
	void Start () {
        fpsController = GetComponent<FPSController>();
	}
	
	// Update is called once per frame
	void Update () {
        // Reads the tank and plane managers on this object every frame, so both components must be
        // present; while in any vehicle the ray check is skipped entirely.
        if (inVehicle || gameObject.GetComponent<PlayerTankManager>().inVehicle || gameObject.GetComponent<PlayerPlaneManager>().inVehicle)
        {
            TouchZone zone = CFInput.ctrl.GetZone("Drive");

            // The zone is re-skinned and enabled only while its GUI is hidden, so this runs once
            // per switch rather than every frame.
            if (zone.disableGui)
            {
                zone.pressedImg = leaveImg;
                zone.releasedImg = leaveImg;

                zone.Enable(true);
                zone.EnableGUI();
            }
            // The inVehicle test keeps K from leaving this turret while the player is in a tank or
            // plane, which only set the other managers' flags.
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

    void SendRaycast()
    {

        Vector3 fwd = fpsController.firstPersonView.TransformDirection(Vector3.forward);
        Vector3 pos = fpsController.firstPersonView.position;
        RaycastHit hit;
        // The ray starts one unit below the view position and reaches 4 units along the view
        // direction.
        if (Physics.Raycast(new Vector3(pos.x, (pos.y - 1), pos.z), fwd, out hit, 4) )
        {
            if (hit.transform.tag == "TurrentCol")
            {
                TouchZone zone = CFInput.ctrl.GetZone("Drive");

                // The enter prompt appears only if the hit turret has no driver; the lookup walks
                // up from the hit collider to a parent TurrentDriver.
                if (zone.disableGui && hit.transform.GetComponentInParent<TurrentDriver>().driver == null)
                {
                    zone.pressedImg = actionImg;
                    zone.releasedImg = actionImg;

                    zone.Enable(true);
                    zone.EnableGUI();
                }
                if (CFInput.GetKeyDown(KeyCode.K) && hit.transform.GetComponentInParent<TurrentDriver>().driver == null )
                {
                    turrent = hit.transform.GetComponentInParent<TurrentDriver>().gameObject;
                    EnterVehicle();
                    inVehicle = true;
                }
            }
        }
        else
        {
            // A miss hides the zone, while a hit on something not tagged TurrentCol leaves the
            // zone unchanged.
            TouchZone zone = CFInput.ctrl.GetZone("Drive");

            if (!zone.disableGui)
            {
                zone.Disable(true);
                zone.DisableGUI();
            }
        }
    }

    IEnumerator ShowTurrentJoystick()
    {
        yield return new WaitForSeconds(0.1f);

        TouchStick turrentMove = CFInput.ctrl.GetStick("Walk");
        turrentMove.EnableGUI();
        TouchZone changeWeaponZone = CFInput.ctrl.GetZone("changeWeapon");
        changeWeaponZone.DisableGUI();
        TouchZone throwZone = CFInput.ctrl.GetZone("Throw");
        throwZone.DisableGUI();
        TouchZone jumpZone = CFInput.ctrl.GetZone("Jump");
        jumpZone.DisableGUI();
        TouchZone reload = CFInput.ctrl.GetZone("Reload");
        reload.DisableGUI();
        TouchZone aim = CFInput.ctrl.GetZone("Aim");
        aim.DisableGUI();

        TouchZone DriveZone = CFInput.ctrl.GetZone("Drive");
        DriveZone.pressedImg = leaveImg;
        DriveZone.releasedImg = leaveImg;
        DriveZone.EnableGUI();

        TouchZone leftFire = CFInput.ctrl.GetZone("FireLeft");
        leftFire.DisableGUI();
        leftFire.Disable();
    }
    IEnumerator ShowPlayerJoystick()
    {
        yield return new WaitForSeconds(0.1f);

        TouchStick turrentMove = CFInput.ctrl.GetStick("Walk");
        turrentMove.DisableGUI();
        TouchZone changeWeaponZone = CFInput.ctrl.GetZone("changeWeapon");
        changeWeaponZone.EnableGUI();
        TouchZone jumpZone = CFInput.ctrl.GetZone("Jump");
        jumpZone.EnableGUI();
        TouchZone reload = CFInput.ctrl.GetZone("Reload");
        reload.EnableGUI();
        TouchZone aim = CFInput.ctrl.GetZone("Aim");
        aim.EnableGUI();

        // The left fire zone returns only when the saved "leftFireButton" setting is 1, whereas
        // ShowTurrentJoystick always hides and disables it.
        if (PlayerPrefs.GetInt("leftFireButton") == 1)
        {
            TouchZone leftFire = CFInput.ctrl.GetZone("FireLeft");
            leftFire.Enable();
            leftFire.EnableGUI();
        }
    }

    void EnterVehicle()
    {
        StartCoroutine(ShowTurrentJoystick());

        // AllBuffered also delivers the entry to players who join later, carrying this player's
        // view ID and network player ID.
        turrent.GetComponent<PhotonView>().RPC("EnterVehicle", PhotonTargets.AllBuffered, gameObject.GetComponent<PhotonView>().viewID, PhotonNetwork.player.ID);
        turrent.GetComponent<TurrentSystem>().enabled = true;
        fpsController.playerCamera.gameObject.SetActive(false);
        fpsController.enabled = false;
        
        turrent.transform.GetComponentInChildren<Camera>().enabled = true;
        turrent.transform.GetComponentInChildren<AudioListener>().enabled = true;
        // The shared RoomNGUI_Controller camera is pointed at the turret's camera so it follows
        // the view the player now sees.
        RoomNGUI_Controller.currentCamera = turrent.transform.GetComponentInChildren<Camera>().gameObject;
        RoomNGUI_Controller.ChangeCamera(turrent.transform.GetComponentInChildren<Camera>().transform);

    }
    public void LeaveVehicle()
    {
        StartCoroutine(ShowPlayerJoystick());
        turrent.GetComponent<PhotonView>().RPC("LeaveVehicle", PhotonTargets.AllBuffered, gameObject.GetComponent<PhotonView>().viewID);
        turrent.GetComponent<TurrentSystem>().enabled = false;
        fpsController.playerCamera.gameObject.SetActive(true);
        fpsController.enabled = true;
        turrent.transform.GetComponentInChildren<Camera>().enabled = false;
        turrent.transform.GetComponentInChildren<AudioListener>().enabled = false;

        // Hiding the Drive zone here means the next on-foot Update starts with it hidden, so
        // SendRaycast can show the enter image again.
        TouchZone zone = CFInput.ctrl.GetZone("Drive");
        zone.Disable(true);
        zone.DisableGUI();

        RoomNGUI_Controller.currentCamera = fpsController.playerCamera.gameObject;
        RoomNGUI_Controller.ChangeCamera(fpsController.playerCamera);
    }
}
