// Replacement for the aircraft kit: InputsManager holds the control inputs, EnginesManager the
// throttle, AircraftControl turns the throttle into speed and the inputs into movement; the other
// parts are Behaviours that the scripts switch on and off.
using UnityEngine;

public class InputsManager : MonoBehaviour
{
    public float elevator;
    public float aileron;
    public float rudder;
    public float trim;
    public float trimauto;
}

public class EnginesManager : MonoBehaviour
{
    public float throttleInput;
}

public class AircraftControl : MonoBehaviour
{
    public float speed;
    public float maxSpeed = 60f;
    public float acceleration = 10f;
    public float pitchRate = 30f;
    public float rollRate = 60f;
    public float yawRate = 20f;

    void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;
        EnginesManager engines = GetComponentInChildren<EnginesManager>();
        float throttle = engines != null && engines.enabled ? Mathf.Clamp(engines.throttleInput, 0f, 1f) : 0f;
        speed = Mathf.MoveTowards(speed, throttle * maxSpeed, acceleration * dt);
        InputsManager inputs = GetComponent<InputsManager>();
        if (inputs != null && inputs.enabled)
            transform.Rotate(new Vector3(inputs.elevator * pitchRate * dt, inputs.rudder * yawRate * dt, -inputs.aileron * rollRate * dt));
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null && !body.isKinematic) body.velocity = transform.forward * speed;
        else transform.position += transform.forward * speed * dt;
    }
}

public class AircraftSounds : MonoBehaviour { }
public class ControlAnimator : MonoBehaviour { }
public class FuelManager : MonoBehaviour { }
public class Engine : MonoBehaviour { }
public class EngineSound : MonoBehaviour { }
public class EngineStarter : MonoBehaviour { }
public class Prop : MonoBehaviour { }
public class VehicleWheel : MonoBehaviour { }
public class RollSound : MonoBehaviour { }
public class Aerofoil : MonoBehaviour { }
public class AerofoilSounds : MonoBehaviour { }
