using UnityEngine;
using System.Collections;

/// <summary>
/// Moves an object along a trajectory with one start point and one end point
/// </summary>
public class Trajectory : MonoBehaviour
{
    // Transform of object to move
    public Transform ObjToMove;
    //stores the end point Target 
    public Vector3 Target;
    // stores the firing angle
    public float firingAngle = 10.0f;
    //graviational force magitude applied to object
    public float gravity = 9.8f;
    // stores the projectile origin Projectile
    public Transform Projectile;
    private System.Action<bool> callback;



    /// <summary>
    /// Moves ObjToMove along a ballistic arc toward Target and calls the callback when it arrives.
    /// </summary>
    void Awake()
    {
    }

    void Start()
    {
    }

    /// <summary>
    /// Moves the object along the trajectory created with the Target and projectile Vector3 points
    /// </summary>
    /// <returns></returns>
    IEnumerator SimulateProjectile()
    {
        // Calculate distance to Target
        float target_Distance = Vector3.Distance(ObjToMove.position, Target);

        // Calculate the velocity needed to throw the object to the Target at specified angle.
        float projectile_Velocity = target_Distance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / gravity);

        // Extract the X  Y componenent of the velocity
        float Vx = Mathf.Sqrt(projectile_Velocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        float Vy = Mathf.Sqrt(projectile_Velocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);

        // Calculate flight time.
        float flightDuration = target_Distance / Vx;

        // Rotate projectile to face the Target.
        ObjToMove.rotation = Quaternion.LookRotation(Target - ObjToMove.position);

        float elapse_time = 0;

        while (elapse_time < flightDuration)
        {
            // Translate works in local space, so Z is forward toward Target and Y is up relative
            // to the projectile's own facing. Vertical speed falls by gravity each second.
            ObjToMove.Translate(0, (Vy - (gravity * elapse_time)) * Time.deltaTime, Vx * Time.deltaTime);

            elapse_time += Time.deltaTime;

            yield return null;
        }
        if (callback != null) callback(true);
        StopCoroutine(SimulateProjectile());
    }

    /// <summary>
    /// Entry point for the trajectory movement
    /// </summary>
    /// <param name="ObjToMove">The object to move along the trajectory</param>
    /// <param name="Target">The end point the Object is to be moved to</param>
    /// <param name="callback">Provide function to call when finished moving along the trajectory</param>
    public void startTrajectory(Transform ObjToMove, Vector3 Target, System.Action<bool> callback = null)
    {
        this.callback = callback;
        this.ObjToMove = ObjToMove; 
        this.Target = Target;
        // An earlier flight still under way is stopped, so only the new one moves the object.
        StopAllCoroutines();
        StartCoroutine(SimulateProjectile());
    }
}
