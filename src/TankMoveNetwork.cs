/*
 * Keeps a tank in step over Photon. The owner streams health, gun target, pose and gas/brake
 * input, and remote copies store these as correct* values that FixedUpdate eases toward while a
 * driver is present. Damage arrives through TakeDamage and only the owner applies it. When health
 * drops below 1 a buffered DestroyTank runs everywhere: each client spawns the effect, and the
 * owner ejects the driver and destroys the networked object. Update mirrors health into the
 * vehicle UI each frame.
 */
using UnityEngine;

public class TankMoveNetwork : Photon.MonoBehaviour
{
    RTCTankGunController rtcGun;
    RTCTankController rtc;

    public float tankHealth;
    public float maxHealth;

    float correctGas;
    float correctBrake;
    float correctSteer;
    Vector3 correctPos;
    Quaternion correctRot;

    public GameObject destroyFX;

    Vector3 correctGunPos;

    VehicleUIManager vehicleUI;

    // Start is called before the first frame update
    void Start()
    {
        rtc = GetComponent<RTCTankController>();
        rtcGun = GetComponentInChildren<RTCTankGunController>();
        vehicleUI = GetComponent<VehicleUIManager>();
    }

    [PunRPC]
    public void TakeDamage(int damage)
    {
        // Tanks without a driver ignore damage. Non-owners also ignore it, because their
        // tankHealth comes only from the stream.
        if (GetComponent<TankDriver>().driver == null)
        {
            return;
        }
        if (photonView.isMine)
        {
            tankHealth -= damage;
            // Example: health 30 and damage 30 gives 0, which is below 1, so the tank is
            // destroyed. AllBuffered also replays DestroyTank for clients that join later.
            if (tankHealth < 1)
            {
                GetComponent<PhotonView>().RPC("DestroyTank", PhotonTargets.AllBuffered);
            }
        }
    }

    [PunRPC]
    public void DestroyTank()
    {
        GameObject fxTankDestroy = Instantiate(destroyFX, transform.position, transform.rotation) as GameObject;
        fxTankDestroy.SetActive(true);


        if (photonView.isMine)
        {
            GetComponent<TankDriver>().driver.GetComponent<PlayerTankManager>().inVehicle = false;
            GetComponent<TankDriver>().driver.GetComponent<PlayerTankManager>().LeaveVehicle();
            PhotonNetwork.Destroy(gameObject);
        }
    }

    void Update()
    {
        vehicleUI.healthScale.x = tankHealth / maxHealth;
        vehicleUI.healthBar.transform.localScale = vehicleUI.healthScale;
        vehicleUI.lbl_health.text = tankHealth.ToString();

        if (photonView.isMine && GetComponent<TankDriver>().driver != null)
        {
            vehicleUI.ngui_ui.lbl_VehicleHealth.text = tankHealth.ToString();
            vehicleUI.ngui_ui.vehicleHealthBar.transform.localScale = vehicleUI.healthScale;
        }
    }

    private void FixedUpdate()
    {
        if (!photonView.isMine && GetComponent<TankDriver>().driver != null)
        {
            // Lerp clamps t to 1, so with a delta of 0.02 the gun target (t = 10) snaps at once,
            // while pose and input move a tenth of the way each step.
            rtcGun.target.position = Vector3.Lerp(rtcGun.target.position, correctGunPos, Time.deltaTime * 500);
            transform.position = Vector3.Lerp(transform.position, correctPos, Time.deltaTime * 5);
            transform.rotation = Quaternion.Lerp(transform.rotation, correctRot, Time.deltaTime * 5);
            rtc.gasInput = Mathf.Lerp(rtc.gasInput, correctGas, Time.deltaTime * 5);
            rtc.brakeInput = Mathf.Lerp(rtc.brakeInput, correctBrake, Time.deltaTime * 5);
        }
    }


    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(tankHealth);

            stream.SendNext(rtcGun.target.position);

            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(rtc.gasInput);
            stream.SendNext(rtc.brakeInput);
        }
        else
        {
            // Reads must match the write order exactly. Any field added to the stream needs the
            // same position in both branches.
            tankHealth = (float) stream.ReceiveNext();

            correctGunPos = (Vector3) stream.ReceiveNext();

            correctPos = (Vector3) stream.ReceiveNext();
            correctRot = (Quaternion) stream.ReceiveNext();
            correctGas = (float) stream.ReceiveNext();
            correctBrake = (float) stream.ReceiveNext();
        }
    }
}
