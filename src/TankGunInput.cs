/*
 * Each frame this advances the gun's reload timer and keeps the aim target 100 units ahead of the
 * tank camera. On a left click it fires, but only when reloaded and holding ammo: it broadcasts a
 * "Shooting" RPC with the barrel pose through the parent TankDriver's PhotonView, pushes this body
 * backwards, resets the timer and spends one round.
 */
using UnityEngine;

public class TankGunInput : MonoBehaviour
{
    RTCTankGunController gunController;
    // Start is called before the first frame update
    void Start()
    {
        gunController = GetComponent<RTCTankGunController>();
    }

    // Update is called once per frame
    void Update()
    {
        // The timer keeps growing until a shot resets it; the check below is strict, so firing
        // needs loadingTime above reloadTime, not equal to it.
        gunController.loadingTime += Time.deltaTime;

        gunController.target.position = gunController.tankCamera.transform.position +
                                        gunController.tankCamera.transform.forward * 100f;
        
        // for pc
        if (CFInput.GetKeyDown(KeyCode.Mouse0) && gunController.loadingTime > gunController.reloadTime && gunController.ammo > 0)
        {
            GetComponentInParent<TankDriver>().GetComponent<PhotonView>().RPC("Shooting", PhotonTargets.All, gunController.barrelOut.position, 
                gunController.barrelOut.rotation, gunController.barrelOut.forward);
            
            // VelocityChange ignores mass, so recoilForce is applied directly as a speed change
            // along -forward.
            GetComponent<Rigidbody>().AddForce(-transform.forward * gunController.recoilForce, ForceMode.VelocityChange);
            
            gunController.loadingTime = 0.0f;
            gunController.ammo--;

            print("tank ateş");
        }
    }
}
