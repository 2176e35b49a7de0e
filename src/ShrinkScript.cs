using UnityEngine;

public class ShrinkScript : MonoBehaviour
{
	public float transformSpeed;
				
	// Use this for initialization
	void Start ()
	{
					
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A negative transformSpeed shrinks the object each frame until its x scale drops below
		// zero.
		transform.localScale += new Vector3(transformSpeed,transformSpeed,transformSpeed);
				
		if(transform.localScale.x<0){
			gameObject.SetActive(false);
		}
	}
}
