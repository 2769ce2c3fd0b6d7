/*
 * Keeps a networked tank's driver state in step across Photon clients. EnterVehicle, LeaveVehicle
 * and ResetVehicle run as RPCs and set driver, isFree and lastViewID. Update reads these fields on
 * the master client. EnterVehicle hands tank ownership to the entering player, and ownership
 * decides which client spawns bullets and fills the local HUD.
 */
using System.Collections;
using UnityEngine;

public class TankDriver : MonoBehaviour
{
    public GameObject driver;
    public RTCTankGunController gunController;
    public Transform spawnPoint;

    public AudioClip fireSoundClip;

    public GameObject fireSmoke;

    VehicleUIManager vehicleUI;

    /// <summary>
    /// Update ignores the tank while this holds 123456, the value set at start and by ResetVehicle.
    /// </summary>
    int lastViewID = 123456;

    bool isFree = true;

    void Start()
    {
        vehicleUI = GetComponent<VehicleUIManager>();

        StartCoroutine(checkDriver());
    }

    void Update()
    {
        // Only the master client sends the reset, buffered so later joiners also see the tank as
        // free.
        if (lastViewID != 123456 && !isFree && driver == null && PhotonNetwork.isMasterClient)
        {
            GetComponent<PhotonView>().RPC("ResetVehicle", PhotonTargets.AllBuffered);
        }
    }

    void SetUI()
    {
        StartCoroutine(setUIprocess());
    }

    IEnumerator setUIprocess()
    {
        // After a one-second wait, the UI is left untouched if the driver has gone.
        yield return new WaitForSeconds(1f);
        if (driver == null) yield break;

        vehicleUI = GetComponent<VehicleUIManager>();

        vehicleUI.lbl_name.text = driver.name;

        vehicleUI.rankIcon.spriteName = driver.GetComponent<PlayerUIManager>().rankIcon.spriteName;

        vehicleUI.lbl_health.text = GetComponent<TankMoveNetwork>().tankHealth.ToString();

        vehicleUI.healthScale = vehicleUI.healthBar.transform.localScale;
        // The x scale is the health fraction, e.g. 50 of 100 gives 0.5.
        vehicleUI.healthScale.x = GetComponent<TankMoveNetwork>().tankHealth
                                  / GetComponent<TankMoveNetwork>().maxHealth;
        vehicleUI.healthBar.transform.localScale = vehicleUI.healthScale;

        vehicleUI.uiWindow.SetActive(true);

        if (GetComponent<PhotonView>().isMine)
        {
            vehicleUI.ngui_ui.img_Vehicle.spriteName = "Tank";
            vehicleUI.ngui_ui.lbl_VehicleHealth.text = GetComponent<TankMoveNetwork>().tankHealth.ToString();
            vehicleUI.ngui_ui.vehicleHealthBar.transform.localScale = vehicleUI.healthScale;
        }

        vehicleUI.SetUIColor();
    }

    [PunRPC]
    public void EnterVehicle(int viewId, int playerId)
    {
        driver = PhotonView.Find(viewId).gameObject;
        GetComponent<PhotonView>().TransferOwnership(playerId);

        // Other clients hide the driver's "son" child, while the driver's own client lifts its
        // body to height 1000 at the same x and z.
        if (!PhotonView.Find(viewId).isMine)
        {
            PhotonView.Find(viewId).gameObject.transform.Find("son").gameObject.SetActive(false);
        }
        else
        {
            Transform driverTransform = PhotonView.Find(viewId).gameObject.transform;
            Vector3 initialPos = driverTransform.position;
            Vector3 newPos = new Vector3(initialPos.x, 1000, initialPos.z);
            driverTransform.position = newPos;
            driverTransform.gameObject.GetComponent<FPSController>().gravity = -1;
        }

        SetUI();
        isFree = false;
        lastViewID = viewId;
    }

    [PunRPC]
    public void ResetVehicle()
    {
        driver = null;
        isFree = true;
        lastViewID = 123456;
        vehicleUI.uiWindow.SetActive(false);

        // Turns off driving, hit and gun input on the freed tank.
        GetComponent<TankInput>().enabled = false;
        GetComponent<TankHitPlayer>().enabled = false;
        GetComponentInChildren<TankGunInput>().enabled = false;
    }

    [PunRPC]
    public void LeaveVehicle(int viewId)
    {
        // The leaver's own client hides its HUD and returns the driver to spawnPoint, which needs
        // driver before it is cleared below.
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

    [PunRPC]
    public void Shooting(Vector3 shootingPos, Quaternion shootingRot, Vector3 barrelForward)
    {
        RTCCreateAudioSource.NewAudioSource(gameObject, "FireSound", 30, 1, fireSoundClip, false, true, true);

        // Every client plays the sound, but only the owner spawns the networked bullet and a smoke
        // effect destroyed after one second.
        if (GetComponent<PhotonView>().isMine)
        {
            GameObject bullet = PhotonNetwork.Instantiate("Bullet", shootingPos, shootingRot, 0);
            bullet.GetComponent<Rigidbody>().AddForce(barrelForward * 250, ForceMode.VelocityChange);

            GameObject fireSmoke_ = Instantiate(fireSmoke, shootingPos, shootingRot) as GameObject;
            Destroy(fireSmoke_, 1f);
        }
    }

    IEnumerator checkDriver()
    {
        // Two seconds after start, hides the "son" child of any driver already assigned.
        yield return new WaitForSeconds(2f);
        if (driver != null)
        {
            driver.transform.Find("son").gameObject.SetActive(false);
        }
    }
}
