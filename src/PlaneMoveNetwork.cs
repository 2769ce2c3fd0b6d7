/*
 * Syncs a plane's health and pose over Photon. The owning client streams health, position, body
 * rotation and propeller rotation, and other clients store these as targets that FixedUpdate
 * blends toward while a driver is seated. TakeDamage lowers health only on the owner, which
 * broadcasts a buffered DestroyPlane once health drops below 1. Every client spawns the effect,
 * and the owner ejects the driver and removes the object. Update copies health into the vehicle UI
 * each frame.
 */
using UnityEngine;

public class PlaneMoveNetwork : Photon.MonoBehaviour
{

    private Vector3 correctPos;
	private Quaternion correctRot;
	private Quaternion correctPropRot;
	public Transform propObj;
	public float planeHealth;
	public float maxHealth;
    private VehicleUIManager vehicleUI;
	public GameObject destroyFX;
	private bool isMine;
	// Use this for initialization
	void Start () 
	{
        vehicleUI = GetComponent<VehicleUIManager>();
        isMine = GetComponent<PhotonView>().isMine;
	}
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		if(!photonView.isMine && GetComponent<PlaneDriver>().driver != null)
		{
			// Each step covers a fraction of the remaining gap, so with deltaTime 0.02 the factor
			// 0.1 closes 10 percent of it.
			transform.position = Vector3.Lerp(transform.position,correctPos,Time.deltaTime * 5);
			transform.rotation = Quaternion.Lerp(transform.rotation,correctRot,Time.deltaTime * 5); 
			propObj.rotation = Quaternion.Lerp(propObj.rotation, correctPropRot, Time.deltaTime * 5);
		}
	}

	[PunRPC]
	public void TakeDamage(int damage)
	{
		if(GetComponent<PlaneDriver>().driver == null)
		{
			print("hit but not driver");
			return;
		}
		
		//if owner then take damage
		if(photonView.isMine)
		{
			planeHealth -= damage;
			
			// Health of 0.5 after a hit already counts as destroyed.
			if(planeHealth <1)
			{
				//if destroyed tell everyone to destroy our game obj
				GetComponent<PhotonView>().RPC("DestroyPlane", PhotonTargets.AllBuffered);
            }
        }
    }

    [PunRPC]
	public void DestroyPlane()
	{
		GameObject tempObj =  Instantiate(destroyFX,transform.position,transform.rotation) as GameObject;
		tempObj.SetActive(true);
		
		if(photonView.isMine)
		{
			GetComponent<PlaneDriver>().driver.GetComponent<PlayerPlaneManager>().inVehicle = false;
			GetComponent<PlaneDriver>().driver.GetComponent<PlayerPlaneManager>().LeaveVehicle();
			PhotonNetwork.Destroy(gameObject);
        }
    }


    [PunRPC]
    public void DestroyNullPlane()
    {
        GameObject tempObj = Instantiate(destroyFX, transform.position, transform.rotation) as GameObject;
        tempObj.SetActive(true);

        // Only the master client removes the networked object; others just play the effect.
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }


    void Update()
    {
        // The bar's width is the health fraction, for example 50 of 100 gives 0.5.
        vehicleUI.healthScale.x = planeHealth / maxHealth;
        vehicleUI.healthBar.transform.localScale = vehicleUI.healthScale;
        vehicleUI.lbl_health.text = planeHealth.ToString();

        //If seated in our plane
        if (photonView.isMine && GetComponent<PlaneDriver>().driver != null)
        {
            vehicleUI.ngui_ui.lbl_VehicleHealth.text = planeHealth.ToString();
            vehicleUI.ngui_ui.vehicleHealthBar.transform.localScale = vehicleUI.healthScale;
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Reads must match the write order (health, position, rotation, propeller) or the casts
		// fail.
		if(stream.isWriting)
		{
			stream.SendNext(planeHealth);
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(propObj.rotation);
		}
		else
		{
			planeHealth = (float)stream.ReceiveNext();
			correctPos = (Vector3)stream.ReceiveNext();
			correctRot = (Quaternion)stream.ReceiveNext();
			correctPropRot = (Quaternion)stream.ReceiveNext();
		}
	}

}
