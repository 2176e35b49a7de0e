/*
 * Implements a short teleport. Dash checks cooldown, state and input strength. It picks the
 * full-range destination when the dash detector reports nothing there; otherwise it uses a
 * raycast-shortened one. A boss part on the path takes damage. C_Blink, run on the detector's
 * MonoBehaviour, saves the hero's state, turns off gravity, collision and controls, and moves the
 * root at once. The visual body stays behind and is slid to the new spot by Update and
 * LerpModelPosition over duration. The saved state, gravity, collision and controls are restored
 * after duration, followed by a cooldown.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Hero_Dash : Ability
{
    [Header("Skill specific values")]
    [Tooltip("Damage dealt to boss upon dashing through")]
    public float damage = 1;
    [Tooltip("How far Hero will dash")]
    public float range = 8.9f;
    [Tooltip("\"Blinking\" time")]
    public float duration = 0.06f;
    [Tooltip("\"Blinking\" time while standing still")]
    public float standingDuration = 0.15f;
    [Tooltip("Below this speed character will blink still")]
    public float deadZone = 0.10f;

    /// <summary>
    /// Counts down from duration while the body slides. Zero or below means no slide is in
    /// progress.
    /// </summary>
    private float modelLerpingTime = 0;
    internal Transform heroBody;
    internal Animator heroBodyAnimator;
    internal Vector3 heroBodyLocalPosition;

    private Vector3 startingHeroPosition;
    private Vector3 endHeroPosition;

    internal void Update()
    {
        if (modelLerpingTime > 0)
        {
            // An exact match with duration only happens on the first frame after
            // StartModelLerping, which is when the renderers are turned back on.
            if (modelLerpingTime == duration)
            {
                modelLerpingTime -= Time.deltaTime;
                LerpModelPosition(true);
            }
            else
            {
                modelLerpingTime -= Time.deltaTime;
                LerpModelPosition();
            }
        }
    }

    public void Dash(Hero hero, Vector3 direction)
    {
        if (isOnCooldown == false && hero.currentState != Hero.E_State.Diving)
        {
            //calculate new position
            Vector3 newTeleportPosition = hero.transform.position + direction.normalized * range;

            // Input at or below deadZone does nothing: no blink and no clearing of grab colliders.
            if (direction.magnitude > deadZone)
            {
                // The path-damage check only runs when the destination is free.
                if (ValidLocation(hero))
                {
                    BossPart BetweenDashBoss = BossPartBetweenPositions(hero, direction);
                    if (BetweenDashBoss != null)
                    {
                        BetweenDashBoss.TakeDamage(damage);
                    }
                    hero.dashDetector.StartCoroutine(C_Blink(hero, newTeleportPosition));
                }
                else //new position is invalid, create new one
                {
                    hero.dashDetector.StartCoroutine(C_Blink(hero, NewTeleportPosition(hero, direction)));
                }

                // Clears the boss's grab collider lists after every dash that passes the deadZone
                // check, whether or not the destination was free.
                Singleton<BossManager>.Instance.ClearGrabColliderLists();
            }
        }
    }

    private void StartModelLerping()
    {
        modelLerpingTime = duration;
        // Renderers are hidden from here until the next Update re-enables them, which covers the
        // frame in which the root jumps.
        Renderer[] renderers = heroBody.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in renderers)
        {
            render.enabled = false;
        }
    }

    //if modelLerpingTime < 0 == true, then model moves to its parent 
    private void LerpModelPosition(bool firstTime = false)
    {
        // A negative timer ends the slide by restoring the body's stored local offset under the
        // root.
        if (modelLerpingTime < 0)
        {
            heroBody.localPosition = heroBodyLocalPosition;
        }
        else
        {
            // The factor falls from 1 to 0 as the timer runs down, so the body moves from the old
            // position to the new one.
            heroBody.position = Vector3.Lerp(endHeroPosition, startingHeroPosition, Mathf.Clamp(modelLerpingTime / duration, 0, 1));
        }

        if (firstTime)
        {
            Renderer[] renderers = heroBody.GetComponentsInChildren<Renderer>();
            foreach (Renderer render in renderers)
            {
                render.enabled = true;
            }
        }
    }

    /// <summary>
    /// The detector sits at the full-range destination, so an empty list means nothing is there.
    /// </summary>
    private bool ValidLocation(Hero hero)
    {
        if (hero.dashDetector.hitColliders.Count == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private Vector3 NewTeleportPosition(Hero hero, Vector3 direction)
    {

        // sets newTeleportPosition = raycast position - the position after the raycast hit something. this decreases the range by the distance traveled before hit.
        RaycastHit[] hits = Physics.RaycastAll(hero.transform.position, direction, range);
        // RaycastAll gives its hits in no set order, so the nearest blocking hit is found first.
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        foreach (RaycastHit point in hits)
        {
            if (point.transform.CompareTag("Obstacle") || point.transform.CompareTag("Boss") || point.transform.CompareTag("Platform"))
            {
                // The interpolation factor is the hit distance divided by range. Example: range
                // 8.9 with a hit 4.45 away gives 0.5, a point 2.225 from the hero. The height is
                // then kept at the hero's.
                Vector3 position = Vector3.Lerp(hero.transform.position, point.point, (hero.transform.position - point.point).magnitude / range);
                return new Vector3(position.x, hero.transform.position.y, position.z);
            }
        }
        // With no tagged hit, the hero blinks in place.
        return hero.transform.position;
    }

    private BossPart BossPartBetweenPositions(Hero hero, Vector3 direction)
    {
        RaycastHit[] hits = Physics.RaycastAll(hero.transform.position, direction, range);

        foreach (RaycastHit point in hits)
        {
            // Returns the first BossPart in the array's order; only one part takes damage.
            if (point.transform.GetComponent<BossPart>()) return point.transform.GetComponent<BossPart>();
        }
        return null;
    }

    private IEnumerator C_Blink(Hero hero, Vector3 position)
    {
        Hero.E_State saveState = hero.currentState;
        hero.currentState = Hero.E_State.Dashing;

        Singleton<AudioManager>.Instance.HeroDash(hero.gameObject);

        hero.rb.useGravity = false;
        // Only vertical velocity is zeroed, so horizontal momentum carries through the blink.
        hero.rb.velocity = new Vector3(hero.rb.velocity.x, 0, hero.rb.velocity.z);
        hero.capsuleCollider.enabled = false;
        hero.gameplayControlsDisabled = true;

        // Both ends include the body's local offset so they line up with where the body is drawn.
        startingHeroPosition = hero.transform.position + heroBodyLocalPosition;
        endHeroPosition = position + heroBodyLocalPosition;

        // The animator is turned off so it cannot override the body position during the slide.
        heroBodyAnimator.enabled = false;
        StartModelLerping();
        hero.transform.position = position;
        Singleton<EffectPoolManager>.Instance.heroEffects.dash.PlayEffect(hero);


        yield return new WaitForSeconds(duration);

        //We use StartCooldown(time) instead of StartCooldown(0), because this way the Hero can't spam Dash endlessly.
        StartCooldown(duration);

        // Restores the state saved at the start, discarding any state set during the blink.
        hero.currentState = saveState;
        heroBodyAnimator.enabled = true;

        hero.rb.useGravity = true;
        hero.capsuleCollider.enabled = true;
        hero.gameplayControlsDisabled = false;

        yield return new WaitForSeconds(0.1f);

        // After a further 0.1 s, rotation and spin are cleared.
        hero.transform.rotation = Quaternion.Euler(Vector3.zero);
        hero.rb.angularVelocity = Vector3.zero;

        yield return null;
    }
}
