/*
 * Holds turret health and streams it, with the rotations of the three turret parts, from the
 * owning client to the others. Only the owner applies damage, and once health drops below 1 it
 * broadcasts a buffered DestroyTurrent. Every client then spawns the effect, while the owner
 * ejects the driver and destroys the networked object. Non-owners ease their parts toward the
 * received rotations in FixedUpdate, and Update redraws the health bar each frame. Start takes the
 * part transforms from TurrentSystem, so that component must sit on the same object.
 */
using UnityEngine;

public class TurrentNetworkMove : Photon.MonoBehaviour {

    Quaternion correctWeaponRot;
    Quaternion correctGunRot;
    Quaternion correctWeaponContainerRot;
    Transform weapon;
    Transform gunBase;
    Transform weaponContainer;

    public float turrentHealth;
    public float maxHealth;
    VehicleUIManager vehicleUI;

    // FX
    public GameObject destroyFX;
    // Use this for initialization
    void Start () {
        weapon = GetComponent<TurrentSystem>().weapon;
        gunBase = GetComponent<TurrentSystem>().gunBase;
        weaponContainer = GetComponent<TurrentSystem>().weaponContainer;
        vehicleUI = GetComponent<VehicleUIManager>();
    }
	[PunRPC]
    public void TakeDamage(int damage)
    {
        // Damage to an empty turret is ignored on every client.
        if(GetComponent<TurrentDriver>().driver == null)
        {
            return;
        }
        if (photonView.isMine)
        {
            turrentHealth -= damage;
            // The check is below 1, not at or below 0, so a leftover fraction such as 0.5 already
            // counts as destroyed.
            if (turrentHealth < 1)
            {
                GetComponent<PhotonView>().RPC("DestroyTurrent", PhotonTargets.AllBuffered);
            }
        }
    }
    [PunRPC]
    public void DestroyTurrent()
    {
            GameObject go = Instantiate(destroyFX, this.transform.position, transform.rotation) as GameObject;
            go.SetActive(true);
            if (photonView.isMine)
            {
                GetComponent<TurrentDriver>().driver.GetComponent<PlayerTurrentManager>().inVehicle = false;
                GetComponent<TurrentDriver>().driver.GetComponent<PlayerTurrentManager>().LeaveVehicle();
                PhotonNetwork.Destroy(this.gameObject);
            }
    }
	// Update is called once per frame
	void Update () {
        // Runs on all clients; non-owners get turrentHealth from the stream, so their bars follow
        // the owner's value.
        vehicleUI.healthScale.x = turrentHealth / maxHealth;
        vehicleUI.healthBar.transform.localScale = vehicleUI.healthScale;
        vehicleUI.lbl_health.text = turrentHealth.ToString();
        if (photonView.isMine)
        {
            if (GetComponent<TurrentDriver>().driver != null)
            {
                vehicleUI.ngui_ui.lbl_VehicleHealth.text = turrentHealth.ToString();
                vehicleUI.ngui_ui.vehicleHealthBar.transform.localScale = vehicleUI.healthScale;
            }
        }

	}
    void FixedUpdate()
    {
        if (!photonView.isMine && GetComponent<TurrentDriver>().driver != null)
        {
            // Each call covers a Time.deltaTime * 5 share of the remaining angle, e.g. a tenth of
            // it at a 0.02 s step.
            weapon.rotation = Quaternion.Lerp(weapon.rotation, correctWeaponRot, Time.deltaTime * 5);
            gunBase.rotation = Quaternion.Lerp(gunBase.rotation, correctGunRot, Time.deltaTime * 5);
            weaponContainer.rotation = Quaternion.Lerp(weaponContainer.rotation, correctWeaponContainerRot, Time.deltaTime * 5);
        }
    }
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // Write and read order must match: health, weapon, gun base, weapon container.
            stream.SendNext(turrentHealth);
            stream.SendNext(weapon.rotation);
            stream.SendNext(gunBase.rotation);
            stream.SendNext(weaponContainer.rotation);
        }
        else
        {
            turrentHealth = (float)stream.ReceiveNext();
            correctWeaponRot = (Quaternion)stream.ReceiveNext();
            correctGunRot = (Quaternion)stream.ReceiveNext();
            correctWeaponContainerRot = (Quaternion)stream.ReceiveNext();
        }
    }
}
