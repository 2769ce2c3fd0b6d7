/*
 * Defines a networked call that hides the child object named "Parachute" on the object whose
 * PhotonView has the given view id.
 */
using UnityEngine;

public class PlayerRPCS : MonoBehaviour
{

    [PunRPC]
    public void CloseParachute(int viewId)
    {
        PhotonView.Find(viewId).gameObject.transform.Find("Parachute").gameObject.SetActive(false);
    }
}
