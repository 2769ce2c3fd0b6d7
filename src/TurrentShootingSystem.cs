/*
 * Fires a turret's hitscan shot on every client and sends damage from the owning client only.
 * Shoot, called as an RPC, resets the fire-rate counter, casts a ray up to 1000 units from the
 * fire point, spawns blood or impact effects at the hit, flashes the muzzle and starts recoil.
 * Update eases the sibling TurrentSystem's weapon toward the recoil pose while recoilState is 1.
 * It eases the weapon back to rest once MuzzleFX sets the state to 2, about 0.15 seconds later.
 */
using UnityEngine;
using System.Collections;

public class TurrentShootingSystem : MonoBehaviour {
    public Transform firePoint;
    public GameObject muzzle;
    public GameObject bulletFX;
    public GameObject bloodSplatter;
    public int damage;
    public float fireRate;
    public float tempFireRate;
    public AudioSource fireSoundSource;
    public AudioClip fireSFX;

    /// <summary>
    /// 0 means no recoil movement, 1 means moving toward coilPos and 2 means returning to stayPos;
    /// state 2 stays set after the weapon arrives.
    /// </summary>
    int recoilState;
    [SerializeField]
    Transform stayPos;
    [SerializeField]
    Transform coilPos;

    TurrentSystem ts;

    void Start()
    {
        ts = GetComponent<TurrentSystem>();

    }

    void Update()
    {
        if (recoilState == 1)
        {
            // With a factor of 15 per second at 60 fps, each frame covers about a quarter of the
            // remaining distance (15 / 60 = 0.25).
            ts.weapon.position = Vector3.Lerp(ts.weapon.position, coilPos.position, Time.deltaTime * 15);
        }
        else if (recoilState == 2)
        {
            ts.weapon.position = Vector3.Lerp(ts.weapon.position, stayPos.position, Time.deltaTime * 15);
        }
    }
    [PunRPC]
	void Shoot () {
        tempFireRate = fireRate;

        RaycastHit hit;
        
        if(Physics.Raycast(firePoint.position, firePoint.forward, out hit , 1000))
        {
            if (hit.collider.gameObject.tag == "Body")
            {
                Instantiate(bloodSplatter, hit.point, Quaternion.LookRotation(hit.normal));
            }
            else
            {
                Instantiate(bulletFX, hit.point, Quaternion.LookRotation(hit.normal));
            }

            DoDamage(hit.collider.gameObject);

            StartCoroutine(MuzzleFX(muzzle));
        }
        else
        {
            StartCoroutine(MuzzleFX(muzzle));
        }

        recoilState = 1;

        fireSoundSource.PlayOneShot(fireSFX);

	}
    void DoDamage(GameObject go)
    {
        // Every client runs Shoot, but only the owner of this turret's PhotonView sends damage
        // RPCs, so each hit is applied once.
        if (GetComponent<PhotonView>().isMine)
        {
            if (go.tag == "Tank")
	        {
                go.GetComponentInParent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage);

           }

            else if (go.tag == "Body")
            {
                int[] mixData = { 45, 90, 2 };

                go.GetComponentInParent<PhotonView>().RPC("DamageRemote", PhotonTargets.All, mixData, GetComponent<PhotonView>().owner.ID);

            }
            else if (go.tag == "PlaneCol")
            {
                // Planes take double damage, so a damage of 10 sends 20.
                go.GetComponentInParent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage * 2);
            }
            else if (go.tag == "TurrentCol")
            {
                go.GetComponentInParent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage);
            }
            else if (go.name == "Zeppelin")
            {
                // Matched by object name, and the RPC goes through the object's own PhotonView
                // rather than a parent's.
                go.GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damage);
            }
        }
    }
	IEnumerator MuzzleFX(GameObject muzzle)
	{

		muzzle.GetComponentInChildren<MeshRenderer>().enabled = true;
		yield return new WaitForSeconds(0.05f);
		muzzle.GetComponentInChildren<MeshRenderer>().enabled = false;


		yield return new WaitForSeconds(.1f);

        recoilState = 2;
	}
}
