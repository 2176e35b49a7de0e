/*
 * Tracks a jump counter that resets on landing. TryJump chooses by state: a fresh jump from the
 * ground, or in the air while jumps remain, otherwise a small upward push. Being knocked back
 * switches to Jumping with zero velocity and retries. Each jump uses one count, ground jumps
 * included, so with maxAmount 2 the hero gets one ground jump and one air jump.
 */
using UnityEngine;

[System.Serializable]
public class Hero_Jump : Ability
{
    [HideInInspector]
    public float highestPosition;
    [Header("Skill specific values")]
    public int maxAmount = 2;
    public int remainingAmount = 2;
    public float initialForce = 15;
    [Tooltip("Relative to current velocity Y. Values below 0.02 preferred")]
    public float extensionForce = 0.015f;

    #region Jumping

    public void TryJump(Hero hero)
    {
        if(!isOnCooldown)
        {
            switch (hero.currentState)
            {
                case Hero.E_State.Grounded:
                    Jump(hero);
                    Singleton<AudioManager>.Instance.HeroJump(hero.gameObject);
                    break;
                case Hero.E_State.Falling:
                    if (remainingAmount > 0)
                    {
                        Jump(hero);
                        Singleton<AudioManager>.Instance.HeroJump(hero.gameObject);
                    }
                    else
                    {
                        ExtendJump(hero);
                    }
                    break;
                case Hero.E_State.Jumping:
                    if (remainingAmount > 0)
                    {
                        Jump(hero);
                        Singleton<AudioManager>.Instance.HeroJump(hero.gameObject);
                    }
                    else
                    {
                        ExtendJump(hero);
                    }
                    break;
                case Hero.E_State.Diving:
                    break;
                case Hero.E_State.KnockedBack:
                    // The recursive call then takes the Jumping branch, so a knocked-back hero
                    // jumps if a count remains and otherwise only gets the extension.
                    hero.currentState = Hero.E_State.Jumping;
                    hero.rb.velocity = Vector3.zero;
                    TryJump(hero);
                    break;
                case Hero.E_State.Grabbed:
                    break;
                default:
                    break;
            }
        }
    }

    private void Jump(Hero hero)
    {
        // Zeroing velocity first makes every jump start at exactly initialForce upward, no matter
        // how fast the hero was falling.
        hero.rb.velocity = Vector3.zero;
        hero.rb.AddForce(new Vector3(0f, initialForce, 0f), ForceMode.VelocityChange);
        hero.currentState = Hero.E_State.Jumping;

        // Records the launch height as the baseline that ExtendJump compares against.
        highestPosition = hero.transform.position.y;
        remainingAmount--;

        Singleton<EffectPoolManager>.Instance.heroEffects.jump.PlayEffect(hero);

        StartCooldown(0);
    }

    public void ExtendJump(Hero hero)
    {
        if (hero.currentState == Hero.E_State.Jumping)
        {
            // The push applies only while the hero keeps reaching new heights. Example: vertical
            // speed 10, extension 0.015 and a 0.016 s frame add 0.0024.
            if (highestPosition < hero.transform.position.y)
            {
                highestPosition = hero.transform.position.y;
                hero.rb.AddForce(new Vector3(0f, hero.rb.velocity.y * extensionForce * Time.deltaTime, 0f), ForceMode.VelocityChange);
            }
        }
    }

    public void ResetJumps(Hero hero)
    {
        // Restores every jump and resets the height baseline to the current position.
        remainingAmount = maxAmount;
        highestPosition = hero.transform.position.y;
    }
    #endregion
}
