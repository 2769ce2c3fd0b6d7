// Replacement for the tank-controller kit: the tank turns gas, brake and steer into rpm, movement
// and turning; the gun holds its aim target, camera, barrel, reload and ammo; the camera follows.
using UnityEngine;

public class RTCTankController : MonoBehaviour
{
    public float gasInput;
    public float brakeInput;
    public float steerInput;
    public float rpm;
    public float minEngineRPM = 800f;
    public float maxEngineRPM = 4000f;
    public float maxSpeed = 10f;
    public float acceleration = 5f;
    public float steerSpeed = 45f;
    public float speed;

    void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;
        float target = Mathf.Clamp(gasInput, -1f, 1f) * maxSpeed;
        float rate = acceleration * (1f + Mathf.Clamp01(brakeInput));
        speed = Mathf.MoveTowards(speed, target, rate * dt);
        rpm = Mathf.Lerp(rpm, minEngineRPM + (maxEngineRPM - minEngineRPM) * Mathf.Abs(gasInput), dt * 2f);
        transform.Rotate(new Vector3(0f, steerInput * steerSpeed * dt, 0f));
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null && !body.isKinematic) body.velocity = transform.forward * speed;
        else transform.position += transform.forward * speed * dt;
    }
}

public class RTCTankGunController : MonoBehaviour
{
    public Transform target;
    public GameObject tankCamera;
    public Transform barrelOut;
    public float loadingTime;
    public float reloadTime = 2f;
    public int ammo = 20;
    public float recoilForce = 1f;
}

public class RTCCamera : MonoBehaviour
{
    public Transform tank;
    public GameObject tankCamera;
    public float distance = 8f;
    public float height = 3f;

    void Update()
    {
        if (tank == null) return;
        transform.position = tank.position - tank.forward * distance + Vector3.up * height;
        transform.rotation = tank.rotation;
    }
}

public static class RTCCreateAudioSource
{
    public static AudioSource NewAudioSource(GameObject go, string audioName, float minDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished)
    {
        GameObject child = new GameObject(audioName);
        child.transform.parent = go.transform;
        child.transform.localPosition = Vector3.zero;
        AudioSource source = child.AddComponent<AudioSource>();
        source.minDistance = minDistance;
        source.volume = volume;
        source.clip = audioClip;
        source.loop = loop;
        if (playNow) source.Play();
        if (destroyAfterFinished) Object.Destroy(child, 1f);
        return source;
    }
}
