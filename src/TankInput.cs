using UnityEngine;

public class TankInput : MonoBehaviour
{
    RTCTankController controller;
    // Start is called before the first frame update
    void Start()
    {
        controller = GetComponent<RTCTankController>();
    }

    // Update is called once per frame
    void Update()
    {
        // gas input
        controller.gasInput = CFInput.GetAxis("Vertical");

        // brake input
        controller.brakeInput = -Mathf.Clamp(CFInput.GetAxis("Vertical"), -1, 0);

        // steer input
        controller.steerInput = CFInput.GetAxis("Horizontal");
    }
}
