/*
 * Poses a boss rig every frame from tracked inputs. The head copies a camera transform, and a
 * rotation sphere sits midway between the two hands. A laser pointer turns toward that sphere
 * about the vertical axis, and the abdomen and chest blend between the pelvis and pointer
 * rotations. The call order in Update matters: the sphere is placed before the pointer aims at it,
 * and the pointer and pelvis are set before the body rotations read them. Last, the root bone is
 * moved under the head.
 */
using UnityEngine;

public class BossBoneManager : MonoBehaviour {

	public Transform left;
	public Transform right;
	public Transform pelvis;
	public Transform rotationSphere;
	public Transform laserPointer ;
	public Transform lowAbs;
	public Transform midAbs;
	public Transform highAbs;
	public Transform chest;
	public Transform head;
	public Transform headCamera;
	public Transform rootBone;
	public Vector3 targetOffset;
	public Vector3 bodyOffset;
	public float headTilt;
	public float pelvisLerpSpeed = 4;
	public bool lerpPelvis;
	private float angleY;
	private float angleYQuarter;


	void Update() {
		SetHead();
		LerpRotationSphereInBetweenTwoHands();
		PointLaser();
		LerpPelvis();
		CalculateAngleY();
		SetBodyRotations();
		SetBodyUnderHead();
	}

	void LerpRotationSphereInBetweenTwoHands()
    {
		rotationSphere.position = Vector3.Lerp(left.position, right.position, 0.5f);
		// The offset is added after taking the midpoint, and z is clamped to -100..0. For example,
		// a midpoint z of 5 with a zero offset becomes 0.
		rotationSphere.position = new Vector3(rotationSphere.position.x + targetOffset.x, rotationSphere.position.y + targetOffset.y, Mathf.Clamp(rotationSphere.position.z + targetOffset.z, -100f, 0f));
	}

	void PointLaser()
    {
		laserPointer.LookAt(rotationSphere);
		// Keeping only the y and w components leaves a turn about the vertical axis, so the
		// pointer yaws but does not pitch or roll.
		laserPointer.rotation = new Quaternion(0, laserPointer.rotation.y, 0, laserPointer.rotation.w);
	}

	void LerpPelvis()
    {
		if(lerpPelvis == true)
        {
			// The blend factor is deltaTime times the speed. At a speed of 4 and 60 fps, the
			// pelvis covers about 6.7% of the remaining turn each frame.
			pelvis.transform.rotation = Quaternion.Lerp(pelvis.rotation, laserPointer.rotation, Time.deltaTime * pelvisLerpSpeed);
		}
    }

	void CalculateAngleY()
    {
		angleY = laserPointer.rotation.y - pelvis.rotation.y;
		angleYQuarter = angleY / 4;
    }

	void SetBodyRotations()
    {
        Quaternion pelvisRotation = pelvis.rotation;
        pelvisRotation.Set(0, pelvis.rotation.y, 0, 0);

		// Each segment higher up takes a larger share of the pointer rotation: 25%, 50% and 75%.
		// The chest fully matches the pointer.
		lowAbs.rotation = Quaternion.Lerp(pelvis.rotation, laserPointer.rotation, 0.25f);
		midAbs.rotation = Quaternion.Lerp(pelvis.rotation, laserPointer.rotation, 0.5f);
		highAbs.rotation = Quaternion.Lerp(pelvis.rotation, laserPointer.rotation, 0.75f);
		chest.rotation = Quaternion.Lerp(pelvis.rotation, laserPointer.rotation, 1);
	}

	void SetHead()
	{
		head.position = headCamera.position;

		Vector3 cameraHeadRotationVector = headCamera.rotation.eulerAngles;
		// The camera pitch is mirrored, then offset by -90 plus headTilt about x and by 180 about
		// y.
		cameraHeadRotationVector.x *= -1;
		cameraHeadRotationVector += new Vector3(-90 + headTilt,180,0);

		head.rotation = Quaternion.Euler(cameraHeadRotationVector);
	}

	void SetBodyUnderHead()
	{
		// The root follows the head position plus a fixed offset, so the body hangs below the
		// tracked head.
		rootBone.position = new Vector3(head.position.x + bodyOffset.x, head.position.y + bodyOffset.y, head.position.z + bodyOffset.z);
	}
}
