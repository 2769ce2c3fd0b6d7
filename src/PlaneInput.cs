/*
 * Turns player input into aircraft control values every frame and fires weapons over the network.
 * Elevator and aileron ease toward the stick axes. Throttle and rudder ramp while keys are held
 * and are clamped to -1..1. The on-screen rudder stick is shown only above a speed of 10.
 * Components are looked up once in Start, so Update relies on them being present.
 */
using UnityEngine;

public class PlaneInput : MonoBehaviour 
{
	InputsManager inputManager;
	PlaneShootingSystem planeShooting;

	EnginesManager engineManager;

	TouchStick planeRudder;

	void Start () 
	{
		
		planeShooting=GetComponent<PlaneShootingSystem>();

		inputManager = GetComponent<InputsManager>();

		engineManager = GetComponentInChildren<EnginesManager>();

		planeRudder = CFInput.ctrl.GetStick("PlaneRudder");

	}
	

	void Update () 
	{
		//Elevator
		inputManager.elevator = Mathf.Lerp(inputManager.elevator,-(CFInput.GetAxis("Vertical")+inputManager.trim+inputManager.trimauto),Time.deltaTime*5);

		//Aileron
		inputManager.aileron = Mathf.Lerp(inputManager.aileron, CFInput.GetAxis("Horizontal"), Time.deltaTime*5);

		//Wing rudder
		if(GetComponent<AircraftControl>().speed>10 && !planeRudder.Enabled())
        {
            planeRudder.Enable();
            planeRudder.EnableGUI();
        }

		//Close Wing rudder
		if(GetComponent<AircraftControl>().speed<10 && planeRudder.Enabled())
        {
            planeRudder.DisableGUI();
            planeRudder.Disable();
        }

		//Throttle-----------------------------
		if(CFInput.GetKey(KeyCode.Alpha0))
		{
			if(engineManager.throttleInput < 1)
			{
				// At 10 per second, the throttle rises from 0 to 1 in about 0.1 s.
				engineManager.throttleInput+= Time.deltaTime*10;
				
			}
			else
			{
				engineManager.throttleInput = 1;
			}
		}
		
		if(CFInput.GetKey(KeyCode.Alpha9))
		{

			if(engineManager.throttleInput > -1)
			{
				engineManager.throttleInput-= Time.deltaTime*10;
			}
			else
			{
				engineManager.throttleInput = -1;
			}
		}
		//-------------------------------------
		
		
		//Rudder
		if(CFInput.GetKey(KeyCode.O) || CFInput.GetKey(KeyCode.I))
		{

			if(CFInput.GetKey(KeyCode.I))
			{
				if(inputManager.rudder > -1)
				{
					inputManager.rudder -= Time.deltaTime;
				}
				else
				{
					inputManager.rudder = -1;
				}
			}
			if(CFInput.GetKey(KeyCode.O))
			{
				if(inputManager.rudder < 1)
				{
					inputManager.rudder += Time.deltaTime;
				}
				else
				{
					inputManager.rudder = 1;
				}				
			}
		
			
		}
		else
		{
			// When neither key is held, the rudder eases back toward centre.
			inputManager.rudder = Mathf.Lerp(inputManager.rudder,0,Time.deltaTime*2);
		}

		//Fire
		if(planeShooting.tempFireRate <= 0)
		{
			if(CFInput.GetKey(KeyCode.Mouse0))
			{
				GetComponent<PhotonView>().RPC("Shoot",PhotonTargets.All,null);
			}
		}
		else
		{
			planeShooting.tempFireRate -= Time.deltaTime;
		}

	}
	
}
