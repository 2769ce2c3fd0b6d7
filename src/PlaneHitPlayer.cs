/*
 * Turns a plane's collisions into network events. A driven plane faster than killingSpeed damages
 * a player it hits through a DamageRemote RPC. Touching an object tagged planeDestroyer destroys
 * the plane on all clients through a buffered RPC. Slow driven planes and undriven planes are
 * destroyed only once canExplode is set, fifteen seconds after Start.
 */
using UnityEngine;
using System.Collections;

public class PlaneHitPlayer : MonoBehaviour {

    [SerializeField]
    float killingSpeed;

    /// <summary>
    /// Stays false on non-owning clients, since only the owner starts the timer.
    /// </summary>
    private bool canExplode;

    void OnCollisionEnter(Collision col)
    {
        if (GetComponent<PlaneDriver>().driver != null && col.gameObject.GetComponent<PlayerNetwork>() != null
                && GetComponent<AircraftControl>().speed > killingSpeed)
        {
            int[] data = { 150, 150, 2 }; //WeaponId, Damage, Damage Type
            col.gameObject.GetComponent<PhotonView>().RPC("DamageRemote", PhotonTargets.All, data, this.GetComponent<PhotonView>().owner.ID);
        }
        else
        {
            if (GetComponent<PlaneDriver>().driver != null && col.gameObject.tag == "planeDestroyer")
            {
                if (GetComponent<AircraftControl>().speed > 35 || canExplode)
                {
                    GetComponent<PhotonView>().RPC("DestroyPlane", PhotonTargets.AllBuffered);
                }

            }
            else if (GetComponent<PlaneDriver>().driver == null && col.gameObject.tag == "planeDestroyer" && canExplode)
            {
                GetComponent<PhotonView>().RPC("DestroyNullPlane", PhotonTargets.AllBuffered);
            }
        }
    }

    void Start()
    {
        if (GetComponent<PhotonView>().isMine)
        {
            StartCoroutine(startFly());
        }
    }

    IEnumerator startFly()
    {
        yield return new WaitForSeconds(15);
        canExplode = true;
        print("CAN EXPLODE");
    }
}
