using UnityEngine;

/// <summary>
/// The hero: health, state from the ground, and the abilities the inputs and the AI hand on to.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class Hero : MonoBehaviour
{
    public enum E_State { Idle, Grounded, Jumping, Falling, Diving, Dashing, KnockedBack, Grabbed }

    private E_State state;
    /// <summary>
    /// Setting the state also plays its animation through the animation controller.
    /// </summary>
    public E_State currentState
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
            heroAnimatorController.CurrentState = value;
        }
    }

    [Header("Health")]
    public float maxHealth = 100;
    public float currentHealth;
    public bool canTakeDamage = true;

    [Header("Movement")]
    public float movementSpeed = 10;
    public Vector3 facingDirection = Vector3.forward;
    public Vector3 movingDirection;
    [Tooltip("How far below the feet counts as standing on something")]
    public float groundDistance = 0.1f;
    [Tooltip("Knockback lasts at least this long before a landing ends it")]
    public float knockbackDuration = 0.5f;
    [Tooltip("Below this height the hero is out of the level and respawns")]
    public float outOfBoundsHeight = -20f;

    [Header("Abilities")]
    public Hero_Jump jump;
    public Hero_Dash dash;
    public Hero_Dive dive;
    public Hero_Attack attack;
    public Hero_Mine mine;

    [Header("References")]
    public Hero_DashDetector dashDetector;
    public GameObject respawnBubble;
    public GameObject aura;
    public float respawnBubbleDuration = 2f;

    [HideInInspector]
    public Rigidbody rb;
    [HideInInspector]
    public CapsuleCollider capsuleCollider;
    [HideInInspector]
    public Hero_AnimationController heroAnimatorController;
    [HideInInspector]
    public bool gameplayControlsDisabled;
    [HideInInspector]
    public GameObject collidedObject;
    private float knockbackTimer;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        heroAnimatorController = GetComponent<Hero_AnimationController>();
    }

    void Start()
    {
        currentHealth = maxHealth;

        // The dash blinks the visible body apart from the hero, so it needs the HeroModel child.
        dash.heroBody = transform.Find("HeroModel");
        dash.heroBodyAnimator = dash.heroBody.GetComponentInChildren<Animator>();
        dash.heroBodyLocalPosition = dash.heroBody.localPosition;
    }

    void OnEnable()
    {
        EventManager.RefreshScene += Refresh;
    }

    void OnDisable()
    {
        EventManager.RefreshScene -= Refresh;
    }

    void Update()
    {
        dash.Update();

        if (transform.position.y < outOfBoundsHeight)
        {
            Respawn();
        }
        // Blinking and teleporting hand the state back themselves.
        else if (!gameplayControlsDisabled)
        {
            UpdateState();
        }
    }

    private void UpdateState()
    {
        switch (currentState)
        {
            case E_State.Idle:
            case E_State.Grounded:
                if (IsOnSomething(groundDistance, true))
                {
                    if (currentState == E_State.Idle)
                    {
                        Land();
                    }
                }
                else
                {
                    currentState = E_State.Falling;
                }
                break;
            case E_State.Jumping:
                if (rb.velocity.y < 0)
                {
                    currentState = E_State.Falling;
                }
                break;
            case E_State.Falling:
                if (rb.velocity.y <= 0 && IsOnSomething(groundDistance, true))
                {
                    Land();
                }
                break;
            case E_State.KnockedBack:
                knockbackTimer -= Time.deltaTime;
                if (knockbackTimer <= 0 && rb.velocity.y <= 0 && IsOnSomething(groundDistance, true))
                {
                    Land();
                }
                break;
        }
    }

    private void Land()
    {
        currentState = E_State.Grounded;
        jump.ResetJumps(this);
    }

    /// <summary>
    /// A dive ends on what it hits: a boss part takes the dive's damage and bounces the hero,
    /// anything else is landed on and broken if it can fracture.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        collidedObject = collision.gameObject;

        if (currentState == E_State.Diving)
        {
            Singleton<EffectPoolManager>.Instance.heroEffects.diveLanding.PlayEffect(this);
            BossPart bossPart = collision.collider.GetComponent<BossPart>();
            if (bossPart != null)
            {
                dive.DealDamage(bossPart);
                dive.Bounce(this);
            }
            else
            {
                dive.BreakPlatforms(this);
                currentState = E_State.Falling;
            }
            dive.StartCooldown();
        }
    }

    public bool IsOnSomethingNoBoss(float distance)
    {
        return IsOnSomething(distance, false);
    }

    /// <summary>
    /// Casts down from the middle of the capsule, so distance counts from the feet. Triggers and the
    /// hero's own colliders are not ground.
    /// </summary>
    private bool IsOnSomething(float distance, bool bossCounts)
    {
        Vector3 center = transform.TransformPoint(capsuleCollider.center);
        float halfHeight = capsuleCollider.height * transform.lossyScale.y / 2;
        RaycastHit[] hits = Physics.RaycastAll(center, Vector3.down, halfHeight + distance);
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.isTrigger || hit.transform.root == transform)
            {
                continue;
            }
            if (bossCounts || !hit.transform.CompareTag(TagManager.boss))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves at movementSpeed and turns the hero to face the way it moves.
    /// </summary>
    public void Move(Vector3 direction)
    {
        if (gameplayControlsDisabled || currentState == E_State.Grabbed)
        {
            return;
        }
        transform.position += direction * movementSpeed * Time.deltaTime;
        if (direction.magnitude > 0)
        {
            transform.rotation = Quaternion.LookRotation(direction);
        }
        heroAnimatorController.SetSpeed(direction.magnitude);
    }

    public void TryJump()
    {
        if (!gameplayControlsDisabled)
        {
            jump.TryJump(this);
        }
    }

    public void Dash()
    {
        if (!gameplayControlsDisabled)
        {
            dash.Dash(this, movingDirection);
        }
    }

    public void Dive()
    {
        if (!gameplayControlsDisabled)
        {
            dive.Dive(this);
        }
    }

    public void Mine()
    {
        if (!gameplayControlsDisabled)
        {
            mine.Use();
        }
    }

    public void ChargeAttack()
    {
        if (!gameplayControlsDisabled)
        {
            attack.ChargeAttack(this);
        }
    }

    public void StopAttack()
    {
        if (!gameplayControlsDisabled)
        {
            attack.StopAttack(this);
        }
    }

    /// <summary>
    /// Lowers health while the hero can take damage; at zero the boss wins.
    /// </summary>
    public void TakeDamage(float amount)
    {
        if (canTakeDamage && currentHealth > 0)
        {
            currentHealth = Mathf.Max(currentHealth - amount, 0);
            UpdateHealthDisplays();
            if (currentHealth <= 0)
            {
                Singleton<GameManager>.Instance.GameOver(GameOverMenu.E_Winner.Boss);
            }
        }
    }

    public void Knockback(Vector3 velocity)
    {
        knockbackTimer = knockbackDuration;
        currentState = E_State.KnockedBack;
        rb.velocity = velocity;
    }

    private void UpdateHealthDisplays()
    {
        Singleton<GameManager>.Instance.heroHealthUI.UpdateHealth(currentHealth / maxHealth);
        Singleton<GameManager>.Instance.heroHealthIndicator.UpdateHealth(currentHealth / maxHealth);
    }

    /// <summary>
    /// Puts the hero on the respawn point with gravity, collision and controls off until the
    /// teleport animation ends, and out of harm until the respawn bubble goes.
    /// </summary>
    public void Respawn()
    {
        Singleton<EffectPoolManager>.Instance.heroEffects.outOfBoundsExplosion.PlayEffect(transform.position);

        transform.position = GameObject.FindGameObjectWithTag(TagManager.heroRespawn).transform.position;
        rb.velocity = Vector3.zero;
        rb.useGravity = false;
        capsuleCollider.enabled = false;
        gameplayControlsDisabled = true;
        canTakeDamage = false;
        jump.ResetJumps(this);

        Singleton<EffectPoolManager>.Instance.heroEffects.respawn.PlayEffect(this);
        heroAnimatorController.StartTeleport();
    }

    public void Refresh()
    {
        currentHealth = maxHealth;
        UpdateHealthDisplays();
        Respawn();
    }
}
