/*
 * Turns this object every frame to face the object tagged MainCamera, which is looked up once in
 * Start.
 */
using UnityEngine;

public class LookAtHead : MonoBehaviour
{
    private Transform target;
    private Transform transform;

    void Start()
    {
        transform = GetComponent<Transform>();
        target = GameObject.FindGameObjectWithTag("MainCamera").transform;
    }

    void Update()
    {
        if (target != null)
        {
            transform.LookAt(target);
        }
    }
}
