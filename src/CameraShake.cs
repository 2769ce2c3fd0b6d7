/*
 * Makes the object drift near its start: every two seconds a random target within 0.2 on x and y
 * is picked, and each frame it moves 0.25% of the remaining way there.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
    private Vector3 origin = new Vector3();
    private Vector3 target = new Vector3();
    private float ratio = 0.0025f;

    private void Start ()
    {
        origin = transform.position;
        InvokeRepeating("ChangeTarget", 0.01f, 2);
    }

    private void Update()
    {
        transform.position = Vector3.Lerp(transform.position, target, ratio);
    }

    private void ChangeTarget ()
    {
        float x = Random.Range(-0.2f, 0.2f);
        float y = Random.Range(-0.2f, 0.2f);

        target = new Vector3(origin.x + x, origin.y + y, origin.z);
    }

}
