/*
 * Aims an arm at a target every frame. With a pivot, it blends from its starting rotation toward
 * the pivot's look at the target; without one, it looks straight at the target. In both cases it
 * then adds a fixed turn of 180° about z, 10° about y and 3° about x.
 */
using UnityEngine;

public class LookAtObjectLeftArm : MonoBehaviour
{
	public GameObject target;
	public Transform strictFollowPivot;
	public float angle = 0.5f;      // Angle wurde benötigt da Arm normales LookAt beschleunigt wird
	private Quaternion originalRotation;
	private Transform lookAt;


	void Start()
	{
		lookAt = target != null ? target.transform : null;
		originalRotation = transform.rotation;
	}

	void Update()
	{
		if (target != null && strictFollowPivot != null)
		{
			strictFollowPivot.LookAt(lookAt);
			// angle is the blend factor: 0.5 stops halfway between the starting rotation and the
			// pivot's rotation.
			transform.rotation = Quaternion.Lerp(originalRotation, strictFollowPivot.rotation, angle);
            transform.Rotate(Vector3.forward * 180);
            transform.Rotate(Vector3.up * 10);
            transform.Rotate(Vector3.right * 3);
        }

		if (target != null && strictFollowPivot == null)
		{
			transform.LookAt(lookAt);
            transform.Rotate(Vector3.forward * 180);
            transform.Rotate(Vector3.up * 10);
            transform.Rotate(Vector3.right * 3);
        }
	}
}
