/*
 * Counts consecutive kills and plays an announcer clip for each one. The count is static, so every
 * instance shares it, and Start zeroes it.
 */
using UnityEngine;

public class StreakManager : MonoBehaviour {

    public static int streakCount;

    public AudioClip firstblood;
    public AudioClip doublekill;
    public AudioClip tripplekill;
    public AudioClip rampage;
    public AudioClip megakill;
    public AudioClip godlike;
    public AudioClip dominating;
    public AudioClip unstoppable;

    public AudioSource audioSource;

	// Use this for initialization
	void Start () {
        streakCount = 0;
	}

    public void AddStreak()
    {
        Debug.LogWarning("ÖLDÜRDÜM");
        streakCount++;

        if (streakCount == 1)
        {
            audioSource.PlayOneShot(firstblood);
        }
        else if (streakCount == 2)
        {
            audioSource.PlayOneShot(doublekill);
        }
        else if (streakCount == 3)
        {
            // Random.Range on ints excludes the upper bound, so this picks 0 or 1 for an even
            // chance between the two clips.
            if (Random.Range(0, 2) == 1)
            {
                audioSource.PlayOneShot(tripplekill);
            }
            else
            {
                audioSource.PlayOneShot(rampage);
            }
        }
        else if (streakCount >= 4)
        {
            // This yields 1 to 4, one value for each of the four clips.
            int rand = Random.Range(1, 5);
            if (rand == 1)
            {
                audioSource.PlayOneShot(dominating);
            }
            else if(rand == 2)
            {
                audioSource.PlayOneShot(unstoppable);
            }
            else if (rand == 3)
            {
                audioSource.PlayOneShot(megakill);
            }
            else if (rand == 4)
            {
                audioSource.PlayOneShot(godlike);
            }
        }
        else
        {
            Debug.LogWarning("STREAK ERROR");
        }
    }

    public void StreakReset()
    {
        // Only the owning client may reset, but AddStreak has no such check.
        if(!GetComponent<PhotonView>().isMine) return;

        streakCount = 0;
        Debug.LogWarning("STREAK RESET");
    }
}
