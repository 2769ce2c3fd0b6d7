/*
 * A driven tank can kill players by ramming them when its rpm exceeds killRpm. It then sends
 * DamageRemote to every client on the hit object and turns off that object's CharacterController
 * locally.
 */
using UnityEngine;

public class TankHitPlayer : MonoBehaviour
{
    [SerializeField] private float killRpm;

    private void OnCollisionEnter(Collision col)
    {
        // Only the owning client passes the isMine test, so one collision sends one broadcast, not
        // one per client.
        if (col.gameObject.GetComponent<PlayerNetwork>() != null && 
             GetComponent<RTCTankController>().rpm > killRpm &&
             GetComponent<TankDriver>().driver != null && GetComponent<PhotonView>().isMine)
        {
            col.gameObject.GetComponent<PhotonView>().RPC("DamageRemote", PhotonTargets.All, new[] { 150, 150, 2 }, GetComponent<PhotonView>().owner.ID);
            col.gameObject.GetComponent<CharacterController>().enabled = false;
        }
    }

    private void Start()
    {
        
    }
}
