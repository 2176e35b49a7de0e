using UnityEngine;

/// <summary>
/// On the hero: a grab holds it at the holder until it is released with a throw.
/// </summary>
public class Grabbable : MonoBehaviour
{
    private Hero hero;
    private Transform holder;

    void Awake()
    {
        hero = GetComponent<Hero>();
    }

    void LateUpdate()
    {
        if (holder != null)
        {
            transform.position = holder.position;
        }
    }

    public void GetGrabbed(Transform holder)
    {
        this.holder = holder;
        // Kinematic, so neither gravity nor contacts move the hero away from the holder.
        hero.rb.velocity = Vector3.zero;
        hero.rb.isKinematic = true;
        hero.currentState = Hero.E_State.Grabbed;
        hero.heroAnimatorController.PlayGrab();
    }

    /// <summary>
    /// Only the holder lets the hero go; the throw velocity becomes its fall.
    /// </summary>
    public void Release(Transform from, Vector3 throwVelocity)
    {
        if (holder == null || holder != from)
        {
            return;
        }
        holder = null;
        hero.rb.isKinematic = false;
        hero.currentState = Hero.E_State.Falling;
        hero.rb.velocity = throwVelocity;
    }
}
