using UnityEngine;

public class DamagePopUpTest : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The T key spawns a damage popup showing 5 at this object's position.
        if (Input.GetKeyDown(KeyCode.T))
        {
            Singleton<DamagePopUpPoolManager>.Instance.Use(5.0f,transform.position);
        }        
    }
}
