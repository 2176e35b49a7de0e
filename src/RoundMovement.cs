using UnityEngine;

public class RoundMovement : MonoBehaviour
{
				
				
	float timer;
	float angle;
	public float speed;
	public float centerx;
	public float centery;
	public float centerz;
				public float rad;


	// Use this for initialization
	void Start ()
	{
					
	}
				
	// Update is called once per frame
	void Update ()
	{
		timer += Time.deltaTime * speed;
		angle = timer;

		// This is a circle in the XZ plane at height centery, with speed in radians per second.
		transform.position = new Vector3 (centerx + Mathf.Sin (angle) * rad, centery, centerz + Mathf.Cos (angle) * rad);
	}
}
