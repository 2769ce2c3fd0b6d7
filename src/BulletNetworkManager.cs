/*
 * Drives a networked projectile through Photon. The owning client counts down a lifetime, records
 * the contact point when it collides, and then broadcasts an Explosion RPC. Other clients ease the
 * object toward the position and rotation they receive in OnPhotonSerializeView. The Explosion RPC
 * runs on every client and spawns the effect there, but only the owner's copy sends damage RPCs to
 * tagged objects in range and destroys the network object. The owner sets didExplode on collision,
 * and remote copies read it from the stream.
 */
using UnityEngine;

public class BulletNetworkManager : MonoBehaviour
{
	public GameObject explosionPrefab;
	
	/// <summary>
	/// Latest position received from the owner; remote copies lerp toward it rather than snapping.
	/// </summary>
	private Vector3 correctPos;
	
	private Quaternion correctRot;
	
	/// <summary>
	/// Sent as the TakeDamage amount, doubled for objects tagged Turrent.
	/// </summary>
	public int damage = 0;
	/// <summary>
	/// Each new collision overwrites this until the Explosion RPC goes out.
	/// </summary>
	private Vector3 explodePos;
	
	private bool didExplode = false;

	/// <summary>
	/// Seconds left before the owner destroys the bullet over the network, reduced by frame time.
	/// </summary>
	private float explodeTime = 5.0f;

	void FixedUpdate()
	{
		if (!GetComponent<PhotonView>().isMine)
		{
			// Closes a fraction deltaTime*5 of the gap each step, e.g. 0.02 s steps close 10% per
			// step.
			this.transform.position = Vector3.Lerp (transform.position, this.correctPos, Time.deltaTime * 5);
			this.transform.rotation = Quaternion.Lerp(transform.rotation, this.correctRot, Time.deltaTime * 5);
		}
	}
	
	void Update()
	{
		if (GetComponent<PhotonView>().isMine)
		{
			this.explodeTime-= Time.deltaTime;
			if(explodeTime < 0.0f)
			{
				PhotonNetwork.Destroy(this.gameObject);
			}
			if(this.didExplode)
			{
				// Sent to All, including this client, so the owner's copy also runs Explosion and
				// performs the damage and destroy.
				GetComponent<PhotonView>().RPC("Explosion", PhotonTargets.All, explodePos);
			}
		}
	}

	void OnCollisionEnter(Collision col)
	{
		if (GetComponent<PhotonView>().isMine)
		{
			// Only the first contact point is kept.
			this.explodePos = col.contacts[0].point;
			
			if (!this.didExplode)
			{
				this.didExplode = true;
			}
		}
	}
	
	[PunRPC]
	public void Explosion(Vector3 explosionPos)
	{
		GameObject go = Instantiate(this.explosionPrefab, explosionPos, transform.rotation) as GameObject;
		go.SetActive(true);
		
		GameObject[] players, views, planesMain,turrents;
		players = GameObject.FindGameObjectsWithTag("Player");
		views = GameObject.FindGameObjectsWithTag("TankView");
		planesMain = GameObject.FindGameObjectsWithTag("Plane");
		turrents = GameObject.FindGameObjectsWithTag("Turrent");

		
		foreach(GameObject p in players)
		{
			int[] damAmount = {150,90,2};
			
			
			// Players are measured from explosionPos within 10 units, and only the owner's copy
			// sends DamageRemote with its owner ID.
			if (Vector3.Distance(p.transform.position, explosionPos) < 10f && GetComponent<PhotonView>().isMine)
				p.GetComponent<PhotonView>().RPC("DamageRemote", PhotonTargets.All, damAmount, GetComponent<PhotonView>().owner.ID);
			
			
		}
		foreach (GameObject t in views) {
			// Distance here is taken from the bullet's own transform, and views owned by this
			// client are skipped.
			if (Vector3.Distance(t.transform.position, transform.position) < 10f && GetComponent<PhotonView>().isMine && !t.GetComponent<PhotonView>().isMine) {
				t.GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage);
			}
		}
		foreach (GameObject t in planesMain) {
			if (Vector3.Distance(t.transform.position, transform.position) < 10f && GetComponent<PhotonView>().isMine) {
				t.GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage);
			}
		}
		foreach (GameObject t in turrents) {
			// Turrets use a 15-unit radius and double damage, e.g. damage 20 sends 40.
			if (Vector3.Distance(t.transform.position, transform.position) < 15f && GetComponent<PhotonView>().isMine) {
				t.GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage*2);
			}
		}
		
		// Remote copies only show the effect, while the owner removes the object for everyone.
		if (GetComponent<PhotonView>().isMine)
			PhotonNetwork.Destroy(this.gameObject);
		
		
	}
	
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Write and read order must match: didExplode, position, rotation.
		if (stream.isWriting)
		{
			//We own this bullet: send the others our data
			stream.SendNext(this.didExplode);
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
		}
		else
		{
			//Remote bullet, receive data
			this.didExplode = (bool)stream.ReceiveNext();
			this.correctPos = (Vector3)stream.ReceiveNext();
			this.correctRot = (Quaternion)stream.ReceiveNext();
		}
	}
	
	
	
	
}
