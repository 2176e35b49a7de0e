/*
 * Runs one attack on a boss part for HeroAI, advanced by HeroAI's Update through AttackUpdate. The
 * first successful call picks a part from the attack zone, a NavMesh destination and one of three
 * attack styles; later calls run that style each frame. Grounded targets are reached on foot,
 * while airborne targets and dives use a jump launched through AI.heroAi.tryHeroJump. Once the
 * hero is grounded after attacking, tryReset returns HeroAI to Idle, and reset clears the target
 * for the next attack.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attack behaviour driven through AttackUpdate; hasTarget marks that a target and attack point
/// are chosen.
/// </summary>
public class HeroAI_Attack : AI {
    public enum AI_ATTACK_STATE {
        Normal,
        Charge,
        Dive
    };

    private AI_ATTACK_STATE currAttackState;
    private Vector3 currAttackPos;
    private bool isPointGrounded;

    private int attackCount, currAttackCount;
    private float currAttackTimeGap;

    private bool isJumping_Attack, hasAttack;

    /// <summary>
    /// Integer Random.Range leaves out the maximum, so the defaults give bursts of 1 to 4 strikes.
    /// </summary>
    [SerializeField] private int minNormalAttackCount = 1;
    [SerializeField] private int maxNormalAttackCount = 5;
    private float attackTimeGap = 0.3f;

    private float distToJump = 5.0f; // How far away from the jump link does the hero jump     

    public AI_ATTACK_STATE _currAttackState { get { return currAttackState; } }
    public Vector3 _currAttackPos { get { return currAttackPos; } }
    public bool _isJumpingAttack { get { return isJumping_Attack; } set { isJumping_Attack = value; } }

    void Start () {				
	}
	
	void Update () {
		
	}
    
    private BossPart getNewBossPart() {
        List<BossPart> validParts = HeroAI_AttackZone.instance._validParts;
        int bpCount = validParts.Count;
        switch (bpCount) {
            case 0:
                return null;
            case 1:
                return validParts[0];
            default:
                return validParts[Random.Range(0, bpCount)];
        }
    }

    private AI_ATTACK_STATE getRandAttackState() {
        int min = (int)AI_ATTACK_STATE.Normal, max = (int)AI_ATTACK_STATE.Dive;
        if (_hero.dive.isOnCooldown) {
            max--;
        }
        return (AI_ATTACK_STATE)Random.Range(min, max + 1);
    }

    /// <summary>
    /// Returns false, and AttackUpdate retries next frame, when the zone has no parts or
    /// SamplePosition (unlimited range, all areas) finds no NavMesh point. On success it also draws
    /// the attack style and sends the agent to the snapped destination.
    /// </summary>
    private bool isNewPointFound() {
           
        BossPart target = getNewBossPart();
        if (target != null) {
            Vector3 pos = Vector3.zero;

            if (target.isGrounded()) {
                pos = getClosestPosFromMesh(target.meshFilter, _hero.transform.position);
            }
            else {
                pos = target.transform.position;
            }
            // Get nearest mesh on nav surface            
            NavMeshHit nearestPos;
            if (NavMesh.SamplePosition(pos, out nearestPos, Mathf.Infinity, ~0)) {
                // Sample random part
                currAttackState = getRandAttackState();

                Vector3 destination = nearestPos.position;
                Vector3 currAttackPos = Vector3.zero;

                if (currAttackState == AI_ATTACK_STATE.Dive) {
                    currAttackPos = target.transform.position;
                } else {
                    currAttackPos = getClosestPosFromMesh(target.meshFilter, destination);

                    Vector3 dir = currAttackPos - _hero.transform.position;
                    currAttackPos -= dir.normalized * 1.0f;
                }

                // Selects the on-foot or the jump branch in normalAttack and chargeAttack.
                isPointGrounded = target.isGrounded();
                
                // Airborne attacks jump toward the navmesh point, a dive onto the part itself.
                this.currAttackPos = currAttackState == AI_ATTACK_STATE.Dive ? currAttackPos : destination;
                _agent.destination = destination;
                return true;
            }
        }

        return false;                  
    }

    /// <summary>
    /// Per-frame burst counter: the first call draws the strike count, then each elapsed
    /// attackTimeGap ends one strike with StopAttack. When the count is met, it returns true once
    /// and zeroes the counters. E.g. 2 strikes at 0.3 s finish about 0.6 s after the draw.
    /// </summary>
    private bool isNormalAttackDone() {
        if (attackCount == 0) {
            attackCount = Random.Range(minNormalAttackCount, maxNormalAttackCount);
        } else if (currAttackCount != attackCount) {
            if (currAttackTimeGap < attackTimeGap) {
                currAttackTimeGap += Time.deltaTime;
            } else {
                _hero.StopAttack();
                currAttackTimeGap = 0.0f;
                currAttackCount++;
            }
        } else {
            attackCount = 0; currAttackTimeGap = 0.0f; currAttackCount = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called from tryHeroJump, which also disables the agent, so the attack routines switch to
    /// their airborne checks.
    /// </summary>
    public override void setToJump() {
        isJumping_Attack = true;
    }

    public override void resetJump() {
        reset();
    }

    /// <summary>
    /// Clears hasTarget so AttackUpdate picks a new target after any reset.
    /// </summary>
    public override void reset() {
        hasAttack = false; isJumping_Attack = false; hasTarget = false;
        isPointGrounded = false;
        currAttackCount = 0; currAttackTimeGap = 0.0f;
    }

    /// <summary>
    /// Grounded targets: walk to the point, then run the strike burst. Airborne targets: jump once
    /// within distToJump of the destination. While jumping, the burst runs when the hero's XZ
    /// position is within 5 units of the attack point on each axis, and touching ground there also
    /// ends the attack. Afterwards, a Grounded landing hands back to HeroAI through tryReset.
    /// </summary>
    private void normalAttack() {        
        if (!hasAttack) {
            // Do normal attack
            if (isPointGrounded) {
                if (isAtPoint()) {
                    if (isNormalAttackDone()) {
                       hasAttack = true;
                    }                   
                }
            } else {                
                if (!isJumping_Attack) { // Check if it's in the air
                    if (_agent.remainingDistance < distToJump) {
                        AI.heroAi.tryHeroJump(currAttackPos);
                    }
                } else {
                    Vector3 heroPos = _hero.transform.position, attackPos = currAttackPos;
                    heroPos.y = attackPos.y = 0.0f;
                    Vector3 dist = new Vector3(5.0f, 0.0f, 5.0f);
                    Vector3 topRight = attackPos + dist, bottomLeft = attackPos - dist;
                    if (AABB(heroPos, topRight, bottomLeft)) {
                        if (isNormalAttackDone()) {
                            hasAttack = true;
                        } else if (_hero.IsOnSomethingNoBoss(AI.heroAi.distToGround)) {
                            hasAttack = true;
                        }
                    }
                }
                
            }
        } else {
            if (_hero.IsOnSomethingNoBoss(AI.heroAi.distToGround)) {
                if (_hero.currentState == Hero.E_State.Grounded) {
                    AI.heroAi.tryReset();
                }
            }
        }
    }

    /// <summary>
    /// ChargeAttack is called every frame until release. On the ground, the charge is released at
    /// the point once it is full. For airborne targets, within distToJump the agent stops moving
    /// the transform (updatePosition false) while the charge fills. The hero then jumps and
    /// releases within 5 units of the attack point, and tryReset later restores updatePosition.
    /// </summary>
    private void chargeAttack() {
        if (!hasAttack) {
            _hero.ChargeAttack();
            if (isPointGrounded) { // If in the ground, move until it reaches the point
                if (isAtPoint()) {
                    if (_hero.attack.isChargeFull()) {
                        _hero.StopAttack();
                        hasAttack = true;
                    }
                }
            } else {
                if (!isJumping_Attack) {
                    if (_agent.remainingDistance < distToJump) {
                        _agent.updatePosition = false;
                        if (_hero.attack.isChargeFull()) {
                            AI.heroAi.tryHeroJump(currAttackPos);
                        }
                    }
                } else {
                    float dist = (currAttackPos - _hero.transform.position).magnitude;
                    if (dist < 5.0f) { 
                        _hero.StopAttack();
                        hasAttack = true;
                    }
                }
            }
        } else {            
            if (_hero.currentState == Hero.E_State.Grounded) {                
                if (_hero.IsOnSomethingNoBoss(AI.heroAi.distToGround)) {
                    AI.heroAi.tryReset();
                }
            }
        }
    }

    private void diveAttack() {
        if (!hasAttack) {
            if (!isJumping_Attack) {
                // Walks toward the part and jumps onto it once within distToJump.
                if (_agent.remainingDistance < distToJump) {
                    AI.heroAi.tryHeroJump(currAttackPos);
                }
            } else {
                Vector3 heroPos = _hero.transform.position, attackPos = currAttackPos;
                heroPos.y = attackPos.y = 0.0f;
                // Coming down within half a unit of the part on X and Z, the hero dives onto it;
                // landing first ends the attack without a dive.
                if (_hero.rb.velocity.y < 0.0f && (attackPos - heroPos).magnitude < 0.5f) {
                    _hero.Dive();
                    hasAttack = true;
                } else if (_hero.currentState == Hero.E_State.Grounded) {
                    hasAttack = true;
                }
            }
        } else {
            // Wherever the dive or the jump lands, the boss included, the AI plays on from there.
            if (_hero.currentState == Hero.E_State.Grounded) {
                AI.heroAi.tryReset();
            }
        }
    }

    /// <summary>
    /// Called by HeroAI's Update every frame of the Attack state; hasTarget is the base-class flag
    /// that reset clears.
    /// </summary>
    public void AttackUpdate() {
        if (!hasTarget) {
            if (isNewPointFound()) {
                hasTarget = true;
            }
        } else {
            switch (currAttackState) {
                case AI_ATTACK_STATE.Normal:
                    normalAttack();
                    break;
                case AI_ATTACK_STATE.Charge:
                    chargeAttack();
                    break;
                case AI_ATTACK_STATE.Dive:
                    diveAttack();
                    break;
            }
        }
    }
}
