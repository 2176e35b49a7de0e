/*
 * Drives the hero's Animator from gameplay state: assigning CurrentState plays the clip for the
 * new state, and public methods play attack, grab, taunt and teleport clips on request. Update
 * polls a running teleport, and once the Animator leaves the Teleport state it restores gravity,
 * controls and the collider, then schedules DisableRespawnBubble to hide the bubble and re-enable
 * damage. Start must run before any state change or clip call, because they all use the animator
 * and rigidbody it fetches.
 */
using UnityEngine;

public class Hero_AnimationController : MonoBehaviour {

    Animator hero_animator;

    private float speed;
    /// <summary>
    /// False after landing; the first jump sets it true, so every later Jumping assignment before
    /// the next Grounded plays the double-jump clip.
    /// </summary>
    private bool doubleJump = false;
    [HideInInspector]
    public Rigidbody heroRb;
    Hero hero;
    /// <summary>
    /// Set by StartTeleport and cleared by EndOfTeleportAnimation; while true, Update checks layer
    /// 0 every frame.
    /// </summary>
    bool teleporting = false;

    Hero.E_State currentState;
    public Hero.E_State CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            // The state is stored after the switch runs, so HeroStartKnockBack reads the state the
            // hero was knocked out of through CurrentState.
            switch (value)
            {
                case Hero.E_State.Grounded:
                    HeroGrounded();
                    doubleJump = false;
                    break;
                case Hero.E_State.Diving:
                    HeroStartDive();
                    break;
                case Hero.E_State.Jumping:
                    HeroStartJump();
                    break;
                case Hero.E_State.KnockedBack:
                    HeroStartKnockBack();
                    break;
                case Hero.E_State.Grabbed:
                    HeroGrapped();
                    break;
                case Hero.E_State.Falling:
                    SetFallAnimation();
                    break;
                default:
                    break;
            }
            currentState = value;
        }
    }

    // Use this for initialization
    void Start () {
        hero = GetComponent<Hero>();

        // The Animator sits on a nested model child, not on this object.
        hero_animator = transform.FindChild("HeroModel/HeroModel").GetComponent<Animator>();
        if (hero_animator == null)
        {
            Debug.LogError("Could not find hero animator");
        }
        heroRb = GetComponent<Rigidbody>();
	}

    void Update()
    {
        if( teleporting)
        {
            // The teleport ends on the first frame layer 0 is in any state not named Teleport, so
            // the clip's own exit decides when controls return.
            if( !hero_animator.GetCurrentAnimatorStateInfo(0).IsName("Teleport") )
            {
                EndOfTeleportAnimation();
            }
        }
        // Taunt keys are read here with no state check, so a taunt clip can replace whatever clip
        // is playing.
        if (Input.GetKeyDown(KeyCode.Z))
        {
            PlayTaunt(e_Taunt.Down);
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            PlayTaunt(e_Taunt.Left);
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            PlayTaunt(e_Taunt.Up);
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            PlayTaunt(e_Taunt.Right);
        }
    }

    void HeroGrapped()
    {
        hero_animator.Play(HashID.Grapped);
    }

    public void SetFallAnimation()
    {
        hero_animator.SetTrigger(HashID.Fall);
    }

    public void SetSpeed(float speed)
    {
        hero_animator.SetFloat(HashID.Hero_moveSpeed, speed);
    }

    public void PlaySlash()
    {
        hero_animator.Play(HashID.Slash);
    }

    public void PlayGrab()
    {
        hero_animator.Play(HashID.Grapped);
    }

    public void StartTeleport()
    {
        // Cancelling a pending DisableRespawnBubble keeps a timer from an earlier teleport from
        // hiding the bubble partway through this one.
        if( IsInvoking("DisableRespawnBubble"))
        {
            CancelInvoke("DisableRespawnBubble");
        }
        hero.respawnBubble.SetActive(true);
        hero.aura.SetActive(true);
        hero_animator.Play(HashID.Empty);
        hero_animator.Play(HashID.Teleport);
        teleporting = true;
    }

    void EndOfTeleportAnimation()
    {
        hero.rb.useGravity = true;
        hero.gameplayControlsDisabled = false;
        hero.capsuleCollider.enabled = true;
        // The bubble and damage immunity last respawnBubbleDuration seconds after the teleport
        // ends, not after it starts.
        Invoke("DisableRespawnBubble", hero.respawnBubbleDuration);
        hero.aura.SetActive(false);
        teleporting = false;
        // Writes the hero's field directly, not CurrentState, so the Grounded handler's velocity
        // reset and doubleJump clear do not run; the grounded clip is played by hand below.
        hero.currentState = Hero.E_State.Grounded;
        hero_animator.Play(HashID.Empty);
        hero_animator.Play(HashID.Hero_Grounded);
    }

    public void DisableRespawnBubble()
    {
        hero.respawnBubble.SetActive(false);
        hero.canTakeDamage = true;
    }

    void HeroStartKnockBack()
    {
        // CurrentState still holds the previous state here: Falling and Jumping pick the airborne
        // clip, Grounded and Idle the ground clip, and any other state, such as Diving, plays
        // nothing.
        switch (CurrentState)
        {
            case Hero.E_State.Falling:
                hero_animator.Play(HashID.AirKnockBack);
                break;
            case Hero.E_State.Grounded:
                hero_animator.Play(HashID.Hero_knockBack);
                break;
            case Hero.E_State.Jumping:
                hero_animator.Play(HashID.AirKnockBack);
                break;
            case Hero.E_State.Idle:
                hero_animator.Play(HashID.Hero_knockBack);
                break;
        }
    }

    void HeroGrounded()
    {
        hero_animator.Play(HashID.Hero_Grounded);
        // Landing also stops the body, so no leftover velocity carries into the grounded state.
        heroRb.velocity = Vector3.zero;
    }

    void HeroStartDive( )
    {
        hero_animator.Play(HashID.Hero_dive);
    }

	public void StartChargeSlashCharge()
	{
		hero_animator.Play(HashID.ChargeSlashCharge);
	}
	
	public void PlayChargeSlash()
	{
		hero_animator.Play(HashID.Empty);
		hero_animator.Play(HashID.ChargeSlash);
	}

    public void PlayTaunt(e_Taunt directionOfTaunt)
    {
        switch (directionOfTaunt)
        {
            case e_Taunt.Up:
                hero_animator.Play(HashID.Up_Taunt);
                break;
            case e_Taunt.Down:
                hero_animator.Play(HashID.Down_Taunt);
                break;
            case e_Taunt.Left:
                hero_animator.Play(HashID.Left_Taunt);
                break;
            case e_Taunt.Right:
                hero_animator.Play(HashID.Right_Taunt);
                break;
            default:
                break;
        }
    }

    void HeroStartJump()
    {
        // Example: Grounded then Jumping fires the jump trigger and sets the flag; a second
        // Jumping plays DoubleJump, and so does a third, since only Grounded clears it.
        if (doubleJump)
        {
            hero_animator.Play(HashID.DoubleJump);
        }
        else
        {
            hero_animator.SetTrigger(HashID.Hero_jump_trigger);
            doubleJump = true;
        }
    }

}
