/*
 * Handles a downward dive, the bounce after it, breaking fracturable platforms and dive damage.
 * Dive only starts from states other than the five listed. It sets a fixed downward speed, scales
 * horizontal speed and enters Diving. Bounce ends the dive as Falling. hasHit allows one damage
 * per cooldown period.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Hero_Dive : Ability
{
    [Header("Skill specific values")]
    public bool hasHit = false;
    public float damage = 1;
    public float strafingMultiplier = 1.2f;
    public float initialForce = 75;
    public float bounceForce = 18;

    #region Diving
    public void Dive(Hero hero)
    {
        switch (hero.currentState)
        {
            case Hero.E_State.Dashing:
                break;
            case Hero.E_State.Diving:
                break;
            case Hero.E_State.Grabbed:
                break;
            case Hero.E_State.Grounded:
                break;
            case Hero.E_State.KnockedBack:
                break;
            default:
                // Both the dive and the jump must be off cooldown, so a dive cannot start right
                // after a jump press.
                if (isOnCooldown == false && hero.jump.isOnCooldown == false)
                {
                    // Example: a horizontal speed of 10 becomes 12, and vertical speed becomes -75
                    // whatever it was before.
                    hero.rb.velocity = new Vector3(hero.rb.velocity.x * strafingMultiplier, -initialForce, hero.rb.velocity.z * strafingMultiplier);
                    hero.currentState = Hero.E_State.Diving;

                    Singleton<EffectPoolManager>.Instance.heroEffects.diveStart.PlayEffect(hero);
                }
                break;
        }
    }

    public void Bounce(Hero hero)
    {
        hero.rb.velocity = new Vector3(hero.rb.velocity.x, bounceForce, hero.rb.velocity.z);
        // Falling rather than Jumping means TryJump can still use any remaining jumps.
        hero.currentState = Hero.E_State.Falling;
    }

    public void BreakPlatforms(Hero hero)
    {
        if (hero.collidedObject == null)
        {
            return;
        }
        if (hero.collidedObject.GetComponent<Fracture>() != null)
        {
            Fracture fractureScript = hero.collidedObject.GetComponent<Fracture>();
            fractureScript.FractureSequence();
            // The broken platform is removed from the detector's list, since its exit trigger may
            // not fire and it would otherwise keep blocking dashes.
            hero.dashDetector.hitColliders.Remove(hero.collidedObject.GetComponent<Collider>());
        }
    }

    public void DealDamage(BossPart bossPart)
    {
        // hasHit is reset whenever the dive is off cooldown, so repeated damage is blocked only
        // while it is on cooldown.
        if (!isOnCooldown)
        {
            hasHit = false;
        }

        if (hasHit == false)
        {
            bossPart.TakeDamage(damage);
            hasHit = true;
        }
    }
    #endregion
}
