/*
 * Spins this object each frame by fixed angles about its up, right and forward axes, not scaled by
 * frame time, and places it at the orb's position.
 */
using UnityEngine;

public class LifeOrbTrails : MonoBehaviour
{

	public float rotationSpeedY;
	public float rotationSpeedX;
	public float rotationSpeedZ;
				
	public float movementSpeed;
	public Transform orb;
	private Transform orbPosition;
				
				
	// Use this for initialization
	void Start ()
	{
					
	}
					
	// Update is called once per frame
	void Update ()
	{
		transform.Rotate (Vector3.up * rotationSpeedY);
		transform.Rotate (Vector3.right * rotationSpeedX);
		transform.Rotate (Vector3.forward * rotationSpeedZ);
		Vector3 PositionOfObject = orb.transform.position;
		// The float Random.Range picks a new height between y and y+1 every frame, so the object
		// jitters vertically.
		transform.position = new Vector3 (PositionOfObject.x, Random.Range (PositionOfObject.y, PositionOfObject.y + 1), PositionOfObject.z);
	}
}
