/*
 * Debug grabber: C takes the colliders on HeroLayer within radius 10 of this object. If the first
 * one has a Grabbable, it is moved here and told to be grabbed by this transform. V calls Release,
 * which does nothing.
 */
using UnityEngine;

public class ScannerTestScript : MonoBehaviour {

    private Collider hit;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if(Input.GetKeyDown(KeyCode.C))
        {
            Grab();
        }

        if (Input.GetKeyDown(KeyCode.V))
        {
            Release();
        }

    }

    void Grab()
    {
        Collider[] hits = Physics.OverlapSphere(this.transform.position, 10, LayerMask.GetMask("HeroLayer"));
        if (hits.Length > 0)
        {
            // Only the first overlap is tried; any others are ignored.
            hit = hits[0];
            if (hit.GetComponent<Grabbable>())
            {
                print(hit + " was found.");
                print(hit.GetComponent<Grabbable>());
                hit.transform.position = this.transform.position;
                hit.gameObject.GetComponent<Grabbable>().GetGrabbed(transform);
            }
        }
    }

    void Release()
    {

    }
}
