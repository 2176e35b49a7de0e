/*
 * Links a boss hand to a tracked VR controller. Each frame it reads the controller's menu button
 * and trigger to fire the shield burst or to grab and release. Each physics step it drives the
 * swipe skill and records the rigidbody's velocity in a rolling window. The average of that window
 * decides whether a touch counts as a swipe and how hard the knockback is. Init must run before
 * Update and FixedUpdate, because it caches the rigidbody, transform and haptic component that
 * those methods use. Damage taken is passed on to BossManager, with rumble and a colour flash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRTK;

public class BossHand : BossPart
{
    internal Animator animator;
    internal Rigidbody rb;
    Transform transform;
    internal VRTK_ControllerActions controllerActions;
    internal List<BossHandCollider> bossHandColliders = new List<BossHandCollider>();
    /// <summary>
    /// A value of -1 means the controller is not resolved yet, so input is only read from the frame
    /// after the index is found.
    /// </summary>
    internal int thisControllerIndex = -1;

    [Header("Skills")]
    public Boss_Swipe swipe;
    public Boss_HomingMissiles homingMissiles;
    public Boss_Grab grab;

    [Header("Colors")]
    public FlashColor damageFlashing;

    [Header("Velocities")]
    [SerializeField] List<Vector3> lastVelocities = new List<Vector3>();
    public int lastVelocitiesSize = 10;



    private void Update()
    {
        if(thisControllerIndex == -1)
        {
            // Resolved once from the followed target's tracked object, then reused for every input
            // query.
            thisControllerIndex = (int)GetComponent<BossHandFollowViveController>().target.GetComponent<SteamVR_TrackedObject>().index;
        }
        else
        {
            // SHIELD USE WITH APPMENU BUTTON
            if (SteamVR_Controller.Input(thisControllerIndex).GetPressDown(SteamVR_Controller.ButtonMask.ApplicationMenu))
            {
                Singleton<BossManager>.Instance.shieldBurst.Use();
                Debug.Log("Massive shield of destruction appears!");
            }

            // GRAB WITH TRIGGER
            Valve.VR.VRControllerState_t controllerState = SteamVR_Controller.Input(thisControllerIndex).GetState();
            // rAxis1.x is the trigger's analog pull. While it is below triggerPoint, Release is
            // called every frame, not only when the trigger is let go.
            if (controllerState.rAxis1.x > grab.triggerPoint)
            {
                grab.TryGrab();
            }
            else
            {
                grab.Release();
            }
        }

        // FlashColor and grab are not components here, so they only advance when this Update calls
        // them.
        damageFlashing.Update();
        grab.Update();
    }


    private void FixedUpdate()
    {
        swipe.FixedUpdate(transform);
        UpdateVelocityList();
    }



    public override void Init()
    {
        base.Init();
        rb = GetComponent<Rigidbody>();
        transform = GetComponent<Transform>();
        // Colliders are collected before any BossHandCollider is added, so the loop below only
        // sees colliders that already existed.
        Collider[] collisionColliders = GetComponentsInChildren<Collider>();
        animator = GetComponentInChildren<Animator>();

        grab.Init(this);

        Transform playerTransform = GetComponent<BossHandFollowViveController>().target;
        // Adds the haptic component if it is missing, because both Rumble overloads call
        // controllerActions unconditionally.
        if(!playerTransform.GetComponent<VRTK_ControllerActions>())
        {
            playerTransform.gameObject.AddComponent<VRTK_ControllerActions>();
        }
        controllerActions = playerTransform.GetComponent<VRTK_ControllerActions>();

        


        foreach (Collider thisCol in collisionColliders)
        {
            // Skips colliders that already have a BossHandCollider and grab trigger areas, so
            // running Init again adds no duplicates.
            if (thisCol.GetComponent<BossHandCollider>() == null
                && thisCol.GetComponent<GrabCollider>() == null) {
                BossHandCollider thisCollider = thisCol.gameObject.AddComponent<BossHandCollider>();
                bossHandColliders.Add(thisCollider);
                thisCollider.Init(this);
            }
        }
    }



    /// <summary>
    /// With an average velocity of (4,0,0) and a damage of 15 against a maxDamage of 30, the
    /// knockback is (2,0,0). The hit effect plays at the GameManager hero's position, not at
    /// targetHero's.
    /// </summary>
    public void Swipe(Hero targetHero)
    {
        if (!swipe.isOnCooldown)
        {
            float swipeDamage = swipe.Damage(transform);
            targetHero.TakeDamage(swipeDamage);

            Vector3 knockback = TrueVelocity() * (swipeDamage / swipe.maxDamage);
            targetHero.Knockback(knockback);

            Singleton<EffectPoolManager>.Instance.bossEffects.handSwingHit.PlayEffect(Singleton<GameManager>.Instance.hero.transform.position);
            Rumble(Singleton<BossManager>.Instance.bossHitsHero);

            swipe.StartCooldown(0f);
        }
    }



    public void TriggerEntered(Collider other)
    {
        // Uses the averaged velocity rather than rb.velocity, so a single fast physics step is not
        // enough to count as a swipe.
        if (TrueVelocity().magnitude > swipe.tresholdDistancePerSecond)
        {
            GameObject otherGameObject = other.gameObject;

            if (otherGameObject.CompareTag("Hero"))
            {
                Hero heroHit = otherGameObject.GetComponent<Hero>();
                Swipe(heroHit);
            }
            else if (otherGameObject.CompareTag("Obstacle"))
            {
                Fracture fracture = otherGameObject.GetComponent<Fracture>();
                // An obstacle fractures only once, and the hand rumbles only when it does.
                if(fracture != null &&!fracture.broken)
                {
                    fracture.FractureSequence();
                    Rumble(Singleton<BossManager>.Instance.bossHitsPlatform);
                }
            }
        }
    }




    public override void TakeDamage(float amount, float chargePercentage = 0)
    {
        // Once health reaches 0, further hits skip all damage but still rumble and flash.
        if (currentHealth > 0)
        {
            if (!infiniteHealth)
            {
                // With currentHealth 20, an amount of 30 and a multiplier of 1, validDamage is 20.
                // Health then drops to 0 and OnBreak runs. The popup still shows the raw 30.
                float validDamage = Mathf.Clamp(amount * damageTakingMultiplier, 0, currentHealth);
                Singleton<BossManager>.Instance.TakeDamage(validDamage);
                Singleton<DamagePopUpPoolManager>.Instance.Use(amount, this.transform.position);

                currentHealth -= validDamage;
                if (currentHealth <= 0)
                {
                    OnBreak();
                    currentHealth = 0;
                }
            }
            else
            {
                // With infinite health the manager still receives the damage, but the part's own
                // health is never reduced.
                float fakeDamage = amount * damageTakingMultiplier;
                Singleton<BossManager>.Instance.TakeDamage(fakeDamage);
            }
        }

        Rumble(Singleton<BossManager>.Instance.heroHitsBossHand, chargePercentage);

        damageFlashing.StartFlash();
    }



    #region Velocity Stuff
    private void UpdateVelocityListSize()
    {
        // At a fixedDeltaTime of 0.02 this gives 50, which is about one second of samples.
        lastVelocitiesSize = Mathf.RoundToInt(1f / Time.fixedDeltaTime);
    }


    private void UpdateVelocityList()
    {
        if (lastVelocities.Count != 0)
        {
            // When the hand is still, one old sample is dropped per step and none is added. Ten
            // stored samples therefore keep their average for nine steps, and TrueVelocity returns
            // zero from the tenth.
            if (lastVelocities.Count >= lastVelocitiesSize || rb.velocity.magnitude == 0)
            {
                lastVelocities.Remove(lastVelocities[0]);
            }
        }

        if(rb.velocity.magnitude > 0)
        {
            lastVelocities.Add(rb.velocity);
        }
    }



    public Vector3 TrueVelocity()
    {
        if(lastVelocities.Count == 0)
        {
            return Vector3.zero;
        }

        Vector3 velocitySum = Vector3.zero;

        foreach (Vector3 v in lastVelocities)
        {
            velocitySum += v;
        }

        // This is the plain mean of the window. An empty window returns zero, which avoids
        // dividing by a count of zero.
        return velocitySum / lastVelocities.Count;
    }
    #endregion



    internal override void Rumble(BossManager.Vibration vibrationSettings)
    {
        controllerActions.TriggerHapticPulse(BossManager.VibrationDuration(vibrationSettings.duration), vibrationSettings.strength);
    }

    internal override void Rumble(BossManager.ScalingVibration vibrationSettings, float chargePercentage = 0)
    {
        // The strength falls between minStrength and maxStrength, as chosen by chargePercentage.
        controllerActions.TriggerHapticPulse(BossManager.VibrationDuration(vibrationSettings.duration), BossManager.ScalingVibrationStrength(vibrationSettings.minStrength, vibrationSettings.maxStrength, chargePercentage));
    }
    


    /// <summary>
    /// Re-enables the swipe skill after the given delay in seconds.
    /// </summary>
    internal IEnumerator C_EnableHandCollisionsAfterDuration(float time)
    {
        yield return new WaitForSeconds(time);
        swipe.active = true;
        yield return null;
    }
}
