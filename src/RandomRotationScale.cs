/*
 * Gives the object a random yaw and uniform scale once at start, then removes this component.
 */
using UnityEngine;

public class RandomRotationScale : MonoBehaviour {

    [SerializeField]
    public float minScale = 0.75f;
    [SerializeField]
    public float maxScale = 1.5f;

    private float scaleAmount;

	void Start () {
        Vector3 rotation = new Vector3(transform.eulerAngles.x, Random.Range(-180, 180), 0);
        transform.eulerAngles = rotation;
        // Based on the x scale alone: x = 2 gives 1.5 to 3, applied on all three axes.
        scaleAmount = Random.Range(transform.localScale.x * minScale, transform.localScale.x * maxScale);
        transform.localScale = new Vector3(scaleAmount, scaleAmount, scaleAmount);

        Destroy(GetComponent<RandomRotationScale>());
	}	
}
