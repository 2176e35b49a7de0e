using UnityEngine;

public class Spiraling : MonoBehaviour {

	public float rotationSpeedUp;
	public float rotationSpeedRight;
	public float rotationSpeedForward;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// These are degrees per frame, not per second, so the spin rate depends on frame rate.
		transform.Rotate (Vector3.up * rotationSpeedUp);
		transform.Rotate (Vector3.right * rotationSpeedRight);
		transform.Rotate (Vector3.forward * rotationSpeedForward);
	}
}
