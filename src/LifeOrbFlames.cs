/*
 * Keeps this object facing the boss camera or the hero camera, depending on whether its root's
 * health indicator is a boss.
 */
using UnityEngine;

public class LifeOrbFlames : MonoBehaviour
{
	public Transform target;
	new private Transform transform;

	// Use this for initialization
	void Start ()
	{
		transform = GetComponent<Transform> ();
	}
	
	// Update is called once per frame
	void Update ()
	{

		// The target is looked up once, and facing begins the frame after.
		if (target == null) {
			if (transform.root.GetComponent<HealthIndicator> ().isBoss) {
				target = Singleton<GameManager>.Instance.bossCameraTransform;
			} else {
				target = Singleton<GameManager>.Instance._heroCamera.transform;
			}
		} else {
			transform.LookAt (target);
		}
	}
}
