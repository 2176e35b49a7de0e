using UnityEngine;

/// <summary>
/// Applies one explosion force to every rigidbody in range. Other Explode components are not
/// triggered.
/// </summary>
public class Explode : MonoBehaviour
{
    private float explosionPower;
    private float explosionRadius;

    /// <summary>
    /// The script triggers an explosion in the radius specified, it also triggers explosions on the objects in the blast if they have the same script.
    /// </summary>
    /// <param name="power">Sets the strength of the explosion</param>
    /// <param name="radius">Sets the radius of the explosion</param>
    /// <param name="position">Sets the position for the explosion</param>
    public void Explosion(float power, float radius, Vector3 position)
    {
        explosionPower = power;
        explosionRadius = radius;

        // All objects in specific range
        Collider[] colliders = Physics.OverlapSphere(position, explosionRadius);
        foreach (Collider hit in colliders)
        {
            // Get the rigid body of the objects in range and apply force/explosion to them
            Rigidbody rb = hit.GetComponent<Rigidbody>();

            // A body with several colliders inside the sphere is pushed once for each collider.
            if (rb != null)
                rb.AddExplosionForce(explosionPower, position, explosionRadius);
        }
        
        // The sound plays at this object's position, not at the blast position.
        Singleton<AudioManager>.Instance.PlayExplosionSound(transform.position);
    }
}
