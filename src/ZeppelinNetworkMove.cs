/*
 * Moves a networked zeppelin along a spline on the master client only and streams its health,
 * position and rotation to the other clients, which ease toward the received pose. The master
 * client applies damage and broadcasts a buffered DestroyZeppelin once health falls below 1. Every
 * client then spawns the effect, and the master destroys the object.
 */
using UnityEngine;

public class ZeppelinNetworkMove : Photon.MonoBehaviour {
    public float zeppelinHealth;
    private Vector3 correctPos = Vector3.zero;
    private Quaternion correctRot;
    public GameObject destroyFX;

    SWS.splineMove sm;
    public int lastPoint;

	// Use this for initialization
	void Start () {
        sm = GetComponent<SWS.splineMove>();
	}
    [PunRPC]
    public void setLastPoint(int point)
    {
        lastPoint = point;
    }
    [PunRPC]
    public void TakeDamage(int damage)
    {
        if (PhotonNetwork.isMasterClient)
        {
            zeppelinHealth -= damage;

            if (zeppelinHealth < 1)
            {

                GetComponent<PhotonView>().RPC("DestroyZeppelin", PhotonTargets.AllBuffered);

            }
        }
        // Prints on every client; non-master clients print the value last received from the
        // stream.
        print(zeppelinHealth);
    }

    [PunRPC]
    public void DestroyZeppelin()
    {

        GameObject go = Instantiate(destroyFX, this.transform.position, transform.rotation) as GameObject;
        go.SetActive(true);
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.Destroy(this.gameObject);
        }

    }
    void FixedUpdate()
    {
        if (PhotonNetwork.isMasterClient)
        {
            // When this client's mover is off, such as after becoming master, the spline restarts
            // from the waypoint stored by setLastPoint.
            if (!sm.enabled)
            {
                sm.startPoint = lastPoint;
                sm.enabled = true;
            }
        }
        else
        {
            sm.enabled = false;
        }

        // Non-owners move a Time.deltaTime * 5 share of the gap toward the received pose each
        // step.
        if (!photonView.isMine)
        {
            //other players


            transform.position = Vector3.Lerp(transform.position, correctPos, Time.deltaTime * 5);
            transform.rotation = Quaternion.Lerp(transform.rotation, correctRot, Time.deltaTime * 5);
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //playerinformation

            stream.SendNext(zeppelinHealth);
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);

        }
        else
        {
            //otherplayers

            zeppelinHealth = (float)stream.ReceiveNext();
            correctPos = (Vector3)stream.ReceiveNext();
            correctRot = (Quaternion)stream.ReceiveNext();

        }
    }
}
