using UnityEngine;

public class TemplateScript : MonoBehaviour {

    private int thisControllerIndex;

    

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Reads the controller index from the followed target every frame.
        thisControllerIndex = (int)GetComponent<BossHandFollowViveController>().target.GetComponent<SteamVR_TrackedObject>().index;
        // Logs that controller's hair trigger delta once per frame.
        Debug.Log(SteamVR_Controller.Input(thisControllerIndex).hairTriggerDelta);
    }
}
