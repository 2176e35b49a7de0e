using UnityEngine;

/// <summary>
/// Moves the hand to its tracked controller through the Rigidbody's velocity, so the hand's
/// velocity is the controller's real motion.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class BossHandFollowViveController : MonoBehaviour
{
    [Tooltip("The tracked controller, with a SteamVR_TrackedObject.")]
    public Transform target;
    private Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // The velocity that reaches the target in one physics step.
        rb.velocity = (target.position - transform.position) / Time.fixedDeltaTime;
        transform.rotation = target.rotation;
    }
}
