/*
 * While R is held, sends a haptic pulse to SteamVR controller index 0 on every physics step.
 */
using UnityEngine;
using Valve.VR;

public class HapticManager : MonoBehaviour {

	void Start () {
		
	}
	
    private void FixedUpdate()
    {
        if(Input.GetKey(KeyCode.R))
        {
            SteamVR_Controller.Input(0).TriggerHapticPulse(500, EVRButtonId.k_EButton_Axis0);
            
        }
    }
}
