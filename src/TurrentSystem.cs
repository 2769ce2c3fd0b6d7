/*
 * Reads driver input each frame to yaw the gun base and pitch the weapon container, then clamps
 * the pitch. When the cooldown in TurrentShootingSystem has run out and the mouse button is held,
 * it fires through a Shoot RPC to all clients.
 */
using UnityEngine;

public class TurrentSystem : MonoBehaviour {
    public Transform weapon;
    public Transform weaponContainer;
    public Transform gunBase;

    public float weaponAngle;
    public float maxWeaponAngle;
    public float minWeaponAngle;
    public float turrentTurnSpeed;
    public float weaponTurnSpeed;

    TurrentShootingSystem tss;
	// Use this for initialization
	void Start () {
        tss = GetComponent<TurrentShootingSystem>();
	
	}
	
	// Update is called once per frame
	void Update () {
        gunBase.Rotate(Vector3.forward * turrentTurnSpeed * CFInput.GetAxis("Horizontal"));
        weaponContainer.Rotate(Vector3.right * weaponTurnSpeed * CFInput.GetAxis("Vertical"));

        float angle = weaponContainer.localEulerAngles.x;

        // localEulerAngles.x wraps into 0–360, so the ranges split at 200. For example, 300 is
        // raised to 355 and 60 is lowered to 45, which keeps the pitch between -5 and 45 degrees.
        if (angle > 200 && angle < 355)
        {
            angle = 355;
        }
        if (angle > 45 && angle < 200)
        {
            angle = 45;
        }
        weaponContainer.localEulerAngles = new Vector3(angle, weaponContainer.localEulerAngles.y, 0);

        if (tss.tempFireRate <= 0)
        {
            if (CFInput.GetKey(KeyCode.Mouse0))
            {
                GetComponent<PhotonView>().RPC("Shoot", PhotonTargets.All);
            }
        }
        else
        {
            tss.tempFireRate -= Time.deltaTime;
        }
	}
}
