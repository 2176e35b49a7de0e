/*
 * Makes the object bob up and down around its starting height: Start moves it to a random height
 * within yOffset, then after a short delay Update follows a sine wave of amplitude yOffset.
 */
using UnityEngine;

public class FloatObject : MonoBehaviour {

    [SerializeField]
    public float yOffset = 2f;
    [SerializeField]
    public float speed = 0.5f;

    private Transform transform;
    private Vector3 originalPosition;
    private bool update = false;

	void Start () {
        transform = GetComponent<Transform>();
        originalPosition = transform.position;
        transform.position = new Vector3(originalPosition.x, originalPosition.y + Random.Range(-yOffset, yOffset), originalPosition.z);
        // The integer overload makes the delay 0 or 1 second.
        Invoke("StartUpdate", Random.Range(0, 2));
    }

    private void StartUpdate()
    {
        update = true;
    }

    void Update () {
        
        if (update == true)
        {
            transform.position = new Vector3(originalPosition.x, originalPosition.y + yOffset * Mathf.Sin(speed * Time.time), originalPosition.z);
        }
	}
}
