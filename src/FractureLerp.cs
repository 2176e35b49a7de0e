using UnityEngine;

/// <summary>
/// Glides a fractured piece from wherever physics left it back to the pose recorded in Awake.
/// </summary>
public class FractureLerp : MonoBehaviour
{
    float timeToLerp;
    Vector3 originalPosition;
    Quaternion originalRotation;
    public float lerpProgress;
    float timer;

    Vector3 startPosition, endPosition;
    Quaternion startRotation, endRotation;

    public bool lerping;
    Rigidbody rb;
    Collider collider;
    private bool finished = false;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        collider = GetComponent<Collider>();
        // This pose is recorded once, so StartLerp always returns to where the piece began in the
        // scene.
        this.originalPosition = transform.position;
        this.originalRotation = transform.rotation;
        gameObject.GetComponent<MeshRenderer>().enabled = true;
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (lerping)
        {
            // With importedTime at 0 the progress is infinite and the piece snaps home on the
            // first frame.
            lerpProgress = timer / timeToLerp;
            this.transform.position = Vector3.Lerp(startPosition, endPosition, lerpProgress);
            this.transform.rotation = Quaternion.Lerp(startRotation, endRotation, lerpProgress);
            if (lerpProgress >= 1f)
            {
                // ResetLerp turns physics back on and places the piece exactly at its original
                // pose, so it does not stop short of 1.
                ResetLerp();
                finished = true;
            }
        }
    }

    /// <summary>
    /// Starts the lerping, also calls the needed functions to switch between the ragdolls and its original position
    /// </summary>
    /// <param name="importedTime">The time the lerping should take</param>
    public void StartLerp(float importedTime)
    {
        // Kinematic mode with the collider off keeps physics and collisions from fighting the
        // scripted movement.
        rb.useGravity = false;
        rb.isKinematic = true;
        collider.enabled = false;


        startPosition = this.transform.position;
        endPosition = this.originalPosition;
        startRotation = this.transform.rotation;
        endRotation = this.originalRotation;

        timeToLerp = importedTime;
        timer = 0f;
        lerpProgress = 0f;

        finished = false;
        lerping = true;
    }
    /// <summary>
    /// Returns true if the object is finished lerping with the StartLerp function
    /// </summary>
    public bool Finished()
    {
        return finished;
    }

    /// <summary>
    /// Resets the physics on the object and sets it back to the original position if something went wrong during the lerping.
    /// </summary>
    public void ResetLerp()
    {
        //check if the script is on an object before resetting the physics on it
        if (rb != null)
        {
            lerping = false;
            rb.useGravity = true;
            rb.isKinematic = false;
            collider.enabled = true;

            // Velocities are cleared so the piece does not carry motion from before the lerp once
            // physics resumes.
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }

        //always reset the position
        this.transform.position = originalPosition;
        this.transform.rotation = originalRotation;
    }
    /// <summary>
    /// If it hits the boss hands it adds some force to it and the ball "fractured" before
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        BossHandCollider bossHandCollider = other.GetComponent<BossHandCollider>();
        if (bossHandCollider != null)
        {
            // VelocityChange ignores mass, so every piece gets 75% of the hand's velocity added
            // directly.
            rb.AddForce(bossHandCollider.bossHand.rb.velocity * 0.75f, ForceMode.VelocityChange);
        }
    }
}
