/*
 * Pressing J throws a networked "Bomb" from camObj, but only while the Throw zone is visible and
 * the player is in no tank, plane or turret. A throw hides the zone, plays the sound and starts
 * ResetBomb. Start runs ResetBomb too, so the first throw waits 25 seconds.
 */
using System.Collections;
using UnityEngine;

public class ThrowBomb : MonoBehaviour
{
    public Transform camObj;

    public AudioClip bombSFX;

    void Start()
    {
        StartCoroutine(ResetBomb());
    }

    void Update()
    {
        // The hidden zone serves as the cooldown flag, so it blocks the keyboard throw as well.
        if (CFInput.GetKeyDown(KeyCode.J) && !CFInput.ctrl.GetZone("Throw").hidden && !GetComponent<PlayerTankManager>().inVehicle &&
            !GetComponent<PlayerPlaneManager>().inVehicle && !GetComponent<PlayerTurrentManager>().inVehicle)
        {
            sendBomb();
        }
    }

    void sendBomb()
    {
        TouchZone z = CFInput.ctrl.GetZone("Throw");
        z.DisableGUI();
        z.Hide();
        
        GetComponentInChildren<AudioSource>().PlayOneShot(bombSFX);

        GameObject bomb = PhotonNetwork.Instantiate("Bomb", camObj.position, camObj.rotation, 0);
        bomb.GetComponent<Rigidbody>().AddForce(camObj.transform.forward * 1500f);

        StartCoroutine(ResetBomb());
    }

    IEnumerator ResetBomb()
    {
        yield return new WaitForSeconds(25);
        // If the player is in a vehicle, the zone stays hidden and another 25-second wait begins.
        if (GetComponent<PlayerTankManager>().inVehicle || GetComponent<PlayerPlaneManager>().inVehicle ||
            GetComponent<PlayerTurrentManager>().inVehicle)
        {
            StartCoroutine(ResetBomb());
        }
        else
        {
            TouchZone z = CFInput.ctrl.GetZone("Throw");
            z.EnableGUI();
            z.Show();
        }
    }
}
