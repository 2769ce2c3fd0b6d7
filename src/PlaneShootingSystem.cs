/*
 * Fires a plane's guns as an RPC, alternating shots between the left and right weapon. Each shot
 * casts a ray up to 1000 units from the current barrel and spawns a blood or impact effect at the
 * hit on the owner's client. It then sends damage to the hit object, flashes the barrel's muzzle
 * mesh and plays the fire sound. Every client can run Shoot for the visuals, but damage RPCs go
 * out only from the client that owns this view.
 */
using UnityEngine;
using System.Collections;

public class PlaneShootingSystem : MonoBehaviour {

	public Transform rightWeapon;
    public Transform leftWeapon;
	public GameObject rightMuzzle;
    public GameObject leftMuzzle;
	public GameObject bulletFX;
	public GameObject bloodSplatter;
    private bool isLeftFire;
	public int damage;
	public float fireRate;
	public float tempFireRate;
	public AudioSource fireSoundSource;
	public AudioClip fireSFX;
	
	[PunRPC]
	void Shoot()
	{		
		// Reset to fireRate on every shot.
		tempFireRate = fireRate;
        RaycastHit hit;
        if (isLeftFire)
        {
            if (Physics.Raycast(leftWeapon.position, leftWeapon.forward, out hit, 1000))
            {
                if (hit.collider.gameObject.tag == "Body")
                {
                    if (GetComponent<PhotonView>().isMine)
                    {
                        Instantiate(bloodSplatter, hit.point, Quaternion.LookRotation(hit.normal));
                    }
                }
                else
                {
                    if (GetComponent<PhotonView>().isMine)
                    {
                        Instantiate(bulletFX, hit.point, Quaternion.LookRotation(hit.normal));
                    }
                }

                DoDamage(hit.collider.gameObject);

                // The muzzle flash and sound run whether or not the ray hit anything.
                StartCoroutine(MuzzleFX(leftMuzzle));
            }
            else
            {
                StartCoroutine(MuzzleFX(leftMuzzle));
            }
        }
        else
        {
            if (Physics.Raycast(rightWeapon.position, rightWeapon.forward, out hit, 1000))
            {
                if (hit.collider.gameObject.tag == "Body")
                {
                    if (GetComponent<PhotonView>().isMine)
                    {
                        Instantiate(bloodSplatter, hit.point, Quaternion.LookRotation(hit.normal));
                    }
                }
                else
                {
                    if (GetComponent<PhotonView>().isMine)
                    {
                        Instantiate(bulletFX, hit.point, Quaternion.LookRotation(hit.normal));
                    }
                }
                
                DoDamage(hit.collider.gameObject);
                
                StartCoroutine(MuzzleFX(rightMuzzle));
            }
            else
            {
                StartCoroutine(MuzzleFX(rightMuzzle));
            }
        }
		
        fireSoundSource.PlayOneShot(fireSFX);

        // Flipping after each shot makes calls alternate barrels: with the default false, the
        // first shot uses the right weapon and the second the left.
        isLeftFire = !isLeftFire;

    }

	/// <summary>
	/// Picks the RPC by the hit object's tag. Tank takes double damage, PlaneCol and TurrentCol
	/// take damage, and Body gets a DamageRemote with fixed values instead. The first match wins; a
	/// hit on anything else sends nothing unless the object is named Zeppelin.
	/// </summary>
	void DoDamage(GameObject go) {
		print(go.name + " " + go.tag);
        if (GetComponent<PhotonView>().isMine)
        {
		        if(go.tag == "Tank") {
			        go.GetComponentInParent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage*2);
			        print("Do damage to Tank");
		        } else
		        if (go.tag == "Body")
                {
                    int[] data = { 45, 90, 2 }; //WeaponId, Damage, Damage Type
                    go.GetComponentInParent<PhotonView>().RPC("DamageRemote", PhotonTargets.All, data, this.GetComponent<PhotonView>().owner.ID);
                    print("Do damage to Human");
		        } else
		        if(go.tag=="PlaneCol") {
			        go.GetComponentInParent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage);
			        print("Do damage to Plane");
		        } else
		        if(go.tag=="TurrentCol") {
			        go.GetComponentInParent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage);
			        print("Do damage to Turrent");
		        } else
		        if(go.name=="Zeppelin") {
			        // Unlike the other branches, this looks for the PhotonView on the hit object
			        // itself, not on its parents.
			        go.GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage);
			        print("Do damage to Zeppelin");
                }
            }
	}


	
	/// <summary>
	/// Shows the muzzle's child mesh for 0.05 seconds, then hides it again.
	/// </summary>
	IEnumerator MuzzleFX(GameObject muzzle) {
	    muzzle.GetComponentInChildren<MeshRenderer>().enabled = true;
		yield return new WaitForSeconds(0.05f);
		muzzle.GetComponentInChildren<MeshRenderer>().enabled = false;
	}
}
