using UnityEngine;

public class EndTriggerScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The T key ends the game; DamagePopUpTest also listens for T.
        if (Input.GetKeyDown(KeyCode.T))
        {
            Singleton<EventManager>.Instance.TriggerGameEnd();
        }
    }
}
