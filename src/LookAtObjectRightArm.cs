/*
 * Aims an arm at a target every frame. With a pivot, the arm blends by angle from its Start
 * rotation toward the pivot's look rotation; without one, it looks straight at the target. No
 * extra fixed turn is added.
 */
using UnityEngine;

public class LookAtObjectRightArm : MonoBehaviour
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
			transform.rotation = Quaternion.Lerp(originalRotation, strictFollowPivot.rotation, angle);
		}

		if (target != null && strictFollowPivot == null)
		{
			transform.LookAt(lookAt);
		}
	}
}
