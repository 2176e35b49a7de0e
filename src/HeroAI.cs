/*
 * Drives a NavMeshAgent-controlled hero as a weighted-random state machine. On each Update, while
 * the manager's activateAI is set, an Idle state draws Move or Attack from fsmStateList. Move
 * walks to a random waypoint and returns to Idle on arrival. Attack hands each frame to the
 * HeroAI_Attack instance until it calls tryReset or resetAttack. updateMovementAndRotation applies
 * the agent's movement and crosses off-mesh links by rigidbody jumps, because the agent is set not
 * to traverse them itself. Knockback, grabs, broken platforms and fracture pieces take the hero
 * off its path, the AI resumes from Idle once the hero lands, and a mine timer runs alongside.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(NavMeshAgent))]
public class HeroAI : AI {
    public enum AI_STATE {
        Idle,
        Move,
        Attack
    };

    public enum AI_ATTACK_STATE {
        Normal,
        Charge,
        Dive
    };

    /// <summary>
    /// One weighted entry of fsmStateList; probability is a relative weight, so the entries need
    /// not sum to 100.
    /// </summary>
    [System.Serializable]
    public class FSM {
        public AI_STATE state;

        [Range(0, 100)]
        public float probability;
    };

    /// <summary>
    /// Idle is transient: the next Update replaces it with a state drawn by getRandFSM.
    /// </summary>
    private AI_STATE currentState;
    private AI_ATTACK_STATE currentAttackState;
    private Waypoint waypoint;

    private bool isJumping;
    private bool isFalling;

    private float currentStuckTime;
    private bool foundNewPoint;
    private Pillar currPillar; // Used for when hero is passing through an obstacle

    private int attackCount;        private int currAttackCount;    private float currAttackTimeGap;
    private bool isInAir;           private Vector3 currentAttackPos;
    private bool hasAttack;         private bool isJumping_Attack;
    private List<AI_STATE> exclusionList = new List<AI_STATE>();

    [Header("Idle")]
    [SerializeField] private float maxIdleTime;
    private float currentIdleTime;

    private float time;
    private float jumpAngle = 80.0f;
    private float distToJump = 5.0f; // How far away from the jump link does the hero jump     

    /// <summary>
    /// Set by heroIsGrabbedOrKnockedBack and cleared in Update once the hero stands on something
    /// again; offMeshLink keeps the link deactivated mid-traversal so that same link can be
    /// switched back on.
    /// </summary>
    private bool isKnockBack;
    private bool isOnOffMeshLink;
    private OffMeshLinkData offMeshLink;

    private bool isGrabbed;

    /// <summary>
    /// A mineTime of zero means no delay has been drawn yet; currentMineTime counts up toward it.
    /// </summary>
    private float currentMineTime;
    private float mineTime;

    private float currentDashTime;
    private float dashTime;
        
    [Header("Walking")]
    [SerializeField] private float maxStuckTime = 0.2f;
    
    [Header("Attack")]
    [SerializeField] private int minNormalAttackCount = 1;
    [SerializeField] private int maxNormalAttackCount = 5;
    [SerializeField] private float attackTimeGap = 0.3f;    
    [SerializeField] private float offsetForDive = 5.0f;
    [SerializeField] private float offsetForOtherAttack = 1.0f;

    [Header("Mine")]    
    [SerializeField] private float mineTimeMin = 1.0f;
    [SerializeField] private float mineTimeMax = 5.0f;

    [Header("Dash")]
    [SerializeField] private float dashTimingMin = 0.5f;
    [SerializeField] private float dashTimingMax = 1.0f;

    private HeroAI_Attack attack = new HeroAI_Attack();
    public HeroAI_Attack _attack { get { return attack; } }

    private HeroAI_Jump jump = new HeroAI_Jump();
    public HeroAI_Jump _jump { get { return jump; } }

    private HeroAI_Walking walk = new HeroAI_Walking();
    /// <summary>
    /// Ground probe distance passed to IsOnSomethingNoBoss here and, through AI.heroAi, by
    /// HeroAI_Attack.
    /// </summary>
    public float distToGround = 0.1f;


    [SerializeField]
    [Header("Hero FSM States")]
    private List<FSM> fsmStateList = new List<FSM>();
    private FSM tempState = new FSM();
    

    /// <summary>
    /// Registers this component as the shared AI.heroAi that the helpers call back into. Link
    /// traversal is off because updateMovementAndRotation jumps links itself, rotation is off
    /// because it sets facingDirection, and autoRepath is off so an invalidated path is not
    /// replaced automatically.
    /// </summary>
    private void Start() {
        AI.heroAi = this;
        this._hero = GetComponent<Hero>();
        this._hero.currentState = Hero.E_State.Idle;
        this._agent = GetComponent<NavMeshAgent>();
        this._agent.autoTraverseOffMeshLink = false;
        this._agent.updateRotation = false;
        this._agent.autoRepath = false;
    }

    /// <summary>
    /// Nothing runs, the mine timer included, while activateAI is off.
    /// </summary>
    private void Update() {
        if (!_aiManager.activateAI) {            
            return;
        }

        // Recovery from a knockback or grab waits until the hero stands on something that is not
        // the boss; then the flags clear, a link deactivated mid-traversal is reactivated, and
        // resetHeroVari returns to Idle. The mine timer is skipped meanwhile.
        if (isKnockBack || isGrabbed) {
            if (_hero.IsOnSomethingNoBoss(distToGround)) {
                if (isKnockBack) {
                    isKnockBack = false;
                }
                if (isGrabbed) {
                    isGrabbed = false;
                }
                if (isOnOffMeshLink) {
                    isOnOffMeshLink = false;
                    offMeshLink.offMeshLink.activated = true;
                }
                _agent.enabled = true;
                resetHeroVari();
            }            
        } else {                    
            if (isGrabbedOrHit()) {
                return;
            }

            // Idle lasts a single frame: a state is drawn here and runs from the next Update.
            if (currentState == AI_STATE.Idle) {   
                FSM state = getRandFSM();

                currentState = state.state;
            } else {            
                switch (currentState) {
                    case AI_STATE.Move:
                        state_MOVING();
                        break;                                        
                    case AI_STATE.Attack:
                        attack.AttackUpdate();
                        break;
                }          

                // Movement and the broken-platform check run in both the Move and the Attack
                // state.
                updateMovementAndRotation();
                checkIsPlatformBroken();
            }

            // Mine
            if (!_hero.mine.isOnCooldown) {
                if (mineTime == 0.0f) {
                    mineTime = Random.Range(mineTimeMin, mineTimeMax);
                } else if (currentMineTime < mineTime) {
                    currentMineTime += Time.deltaTime;
                } else {
                    _hero.mine.Use();
                    mineTime = currentMineTime = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the Hero component reports Grabbed or KnockedBack, after recording which;
    /// Update then skips the state step and the mine timer for that frame.
    /// </summary>
    private bool isGrabbedOrHit() {
        if (_hero.currentState == Hero.E_State.Grabbed || _hero.currentState == Hero.E_State.KnockedBack) {
            heroIsGrabbedOrKnockedBack();
            return true;
        }
        return false;       
    }

    private void heroIsGrabbedOrKnockedBack() {
        if (_hero.currentState == Hero.E_State.KnockedBack) {
            isKnockBack = true;            
        } else if (_hero.currentState == Hero.E_State.Grabbed) {
            isGrabbed = true;
        }

        // The link is deactivated and stored so Update can reactivate the same link when the hero
        // lands.
        if (_agent.isOnOffMeshLink) {
            isOnOffMeshLink = true;
            offMeshLink = _agent.currentOffMeshLinkData;
            offMeshLink.offMeshLink.activated = false;
        }        
    }

    private void heroIsFreeFromGrabOrKnockBack() {
       
    }

    /// <summary>
    /// Two phases share foundNewPoint. First it picks a waypoint via
    /// getRandWaypoint(getSafePoint()) and sends the agent there, retrying each frame while none is
    /// returned. Then it waits for isAtPoint or a remaining distance of zero and returns to Idle so
    /// a new state is drawn.
    /// </summary>
    private void state_MOVING() {
        if (!_agent.enabled) {                                    
            return;
        }

        if (!foundNewPoint) {
            Waypoint wp = getRandWaypoint(getSafePoint());
            if (wp != null) {
                waypoint = wp;
                _agent.destination = waypoint.transform.position;
                foundNewPoint = true;
            }            
        } else {
            if (isAtPoint() || _agent.remainingDistance <= 0.0f) {
                foundNewPoint = false;
                currentState = AI_STATE.Idle;
            }
        }       
    }

    /// <summary>
    /// The first call chooses a boss part and a NavMesh destination near it, and later calls
    /// dispatch on the drawn attack state. A grounded part is approached at the mesh point closest
    /// to the hero, an airborne one at its centre. SamplePosition with unlimited range and all
    /// areas (~0) snaps that point onto the NavMesh. If sampling fails, foundNewPoint stays false
    /// and the choice repeats on the next call.
    /// </summary>
    private void state_ATTACK() {
        if (!foundNewPoint) {
            BossPart target = getNewBossPart();

            if (target == null) {
                return;
            }
           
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
                currentAttackState = getRandAttackState();

                Vector3 destination = nearestPos.position;
                Vector3 currAttackPos = Vector3.zero;
                
                if (currentAttackState == AI_ATTACK_STATE.Dive) {
                    currAttackPos = target.transform.position;
                }
                else {
                    // Non-dive attacks aim at the mesh point nearest the destination, pulled back
                    // toward the hero by offsetForOtherAttack; e.g. a point 4 units away with the
                    // default 1 ends up 3 units away.
                    currAttackPos = getClosestPosFromMesh(target.meshFilter, destination);

                    Vector3 dir = currAttackPos - _hero.transform.position;
                    currAttackPos -= dir.normalized * offsetForOtherAttack;
                }

                isInAir = !target.isGrounded();

                this.currentAttackPos = currAttackPos;
                _agent.destination = destination;
                foundNewPoint = true;
            }
        } else {
            switch (currentAttackState) {
                case AI_ATTACK_STATE.Normal:
                    normalAttack();
                    break;
                case AI_ATTACK_STATE.Charge:
                    chargeAttack();
                    break;
                case AI_ATTACK_STATE.Dive:
                    diveAttack();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Returns early while the agent is off or its path has fewer than two corners. Otherwise it
    /// faces the next path point and, away from links, drives the agent velocity at movementSpeed.
    /// The animator receives the per-frame step length, e.g. a speed of 6 at 60 fps gives 0.1.
    /// </summary>
    private void updateMovementAndRotation() {
        if (!_agent.enabled || _agent.path.corners.Length < 2) {
            return;
        }

        Vector3 dir = getNextPos() - _hero.transform.position;
        dir = dir.normalized;

        _hero.facingDirection = dir;

        if (!_agent.isOnOffMeshLink) { // Check if there's an off mesh link                        
            if (isMoving()) { // Check if it's moving       
                _agent.velocity = dir * _hero.movementSpeed;
                dir = dir * _hero.movementSpeed * Time.deltaTime; // Update the direction vector            
                                                                  
                float dirMag = dir.magnitude;           
                _hero.heroAnimatorController.SetSpeed(dirMag);                
                                
                // The nearest pillar's _obstacle is turned off while the hero's XZ position passes
                // AABB against corners 6.5 units either way of it, with heights zeroed. Once
                // outside, the obstacle is turned back on and the next frame fetches a new nearest
                // pillar.
                if (currPillar == null) {
                    currPillar = getClosestPillarToHero();
                } else {
                    Vector3 pillarPos = currPillar.transform.position;
                    Vector3 pos = _hero.transform.position;                    
                    pos.y = pillarPos.y = 0.0f;                                     
                    float dist = 6.5f;
                    Vector3 offset = new Vector3(dist, 0.0f, dist);
                    Vector3 topRight = pillarPos + offset;
                    Vector3 bottomLeft = pillarPos - offset;
                    
                    if (AABB(pos, topRight, bottomLeft)) {
                        currPillar._obstacle.enabled = false;
                    } else {
                        currPillar._obstacle.enabled = true;
                        currPillar = null;
                    }
                }
            }
        } else if (!isJumping) {
            OffMeshLinkData linkData = _agent.currentOffMeshLinkData;
            _hero.rb.velocity = getJumpForce(_hero.transform.position, linkData.endPos);
            _hero.currentState = Hero.E_State.Jumping;
            isJumping = true;
        } else {
            if (_hero.currentState == Hero.E_State.Grounded) {
                _agent.CompleteOffMeshLink();                
                isJumping = false;
            }
        }        
    }

    /// <summary>
    /// Either of two checks starts a fall: the target waypoint's platform is broken, or a broken
    /// Platform lies within 5 units straight below the hero. Both disable the agent and set
    /// Falling, and isFalling blocks repeats until OnCollisionStay sees a landing.
    /// </summary>
    private void checkIsPlatformBroken() {
        // Check if current platform is broken        
        if (isFalling || !_agent.enabled || waypoint == null) { 
            return;
        }

        // Check via NavMesh
        if (waypoint._platform != null && waypoint._platform._isBroken) {
            isFalling = true;
            isJumping = false;
            _agent.enabled = false;
            waypoint = null;
            _hero.currentState = Hero.E_State.Falling;
            return;
        }

        // Check via raycast
        RaycastHit hit;        
        if (Physics.Raycast(_hero.transform.position, -_hero.transform.up, out hit, 5.0f)) {
            Platform plat = hit.transform.GetComponent<Platform>();
            if (plat != null && plat._isBroken) {
                isFalling = true;
                isJumping = false;
                _agent.enabled = false;                
                _hero.currentState = Hero.E_State.Falling;
            }
        }        
    }

    /// <summary>
    /// Called once per frame and returns true when a burst finishes. The first call draws the
    /// strike count. Later calls add deltaTime and, each time attackTimeGap is reached, call
    /// StopAttack and count one strike. E.g. 3 strikes with a 0.3 s gap end about 0.9 s after the
    /// draw, and all three counters are cleared for the next burst.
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

    private void normalAttack() {        
    }

    private void chargeAttack() {
    }

    private void diveAttack() {
    }

    /// <summary>
    /// Turns the agent off so the rigidbody velocity set by jump.setToJump moves the hero, and
    /// marks the attack as jumping; tryReset, resetAttack or resetHeroVari turn the agent back on.
    /// </summary>
    public void tryHeroJump(Vector3 posToJumpTo) {
        _agent.enabled = false;        
        attack.setToJump();
        jump.setToJump(posToJumpTo);
    }

    /// <summary>
    /// Full return to Idle after a knockback or grab: clears the jump and attack flags here and in
    /// both helpers, drops the waypoint choice and re-enables the agent with position updates.
    /// </summary>
    private void resetHeroVari() {
        isJumping_Attack = false;  hasAttack = false;  isJumping = false;
        attack.reset(); jump.reset();
        foundNewPoint = false;
        _agent.enabled = true;
        _agent.updatePosition = true;
        currentState = AI_STATE.Idle;
    }

    /// <summary>
    /// Used by HeroAI_Attack when an attack ends on the ground; updatePosition is restored because
    /// chargeAttack can turn it off.
    /// </summary>
    public void tryReset() {
        _agent.enabled = true;
        _agent.updatePosition = true;
        currentState = AI_STATE.Idle;
        attack.reset(); jump.reset();
    }

    /// <summary>
    /// Like tryReset but calls the helpers' resetJump: for HeroAI_Attack that is still a full
    /// reset, while HeroAI_Jump only clears isJumping.
    /// </summary>
    public void resetAttack() {
        _agent.enabled = true;
        _agent.updatePosition = true;
        currentState = AI_STATE.Idle;
        attack.resetJump(); jump.resetJump();
    }

    /// <summary>
    /// Launch velocity at jumpAngle from the projectile range formula v = sqrt(R·g / sin 2θ), where
    /// R is the horizontal distance plus the rise (height difference plus capsule height) over tan
    /// θ. E.g. a target 10 units away at equal height, capsule height 2, gravity 9.81: R ≈ 10 +
    /// 2/5.67 ≈ 10.35 and sin 160° ≈ 0.342, so v ≈ 17.2 along the direction (horizontal 10, up
    /// 56.7).
    /// </summary>
    private Vector3 getJumpForce(Vector3 startPos, Vector3 endPos) { // The force used to jump
        Vector3 distVector = endPos - startPos;

        float disToStartPos = distVector.y + _hero.capsuleCollider.height;
        distVector.y = 0.0f;
        float gravity = Physics.gravity.magnitude;

        float dist = distVector.magnitude;
        float radAngle = jumpAngle * Mathf.Deg2Rad;
        distVector.y = dist * Mathf.Tan(radAngle);
        dist += disToStartPos / Mathf.Tan(radAngle);

        float velocity = Mathf.Sqrt(dist * gravity / Mathf.Sin(2 * radAngle));

        return velocity * distVector.normalized;
    }

    /// <summary>
    /// Weighted pick: a uniform value up to the total weight is walked down the list, subtracting
    /// each weight until one exceeds the remainder. E.g. with Move 30 and Attack 70, Random.value
    /// 0.5 gives 50, which skips Move and lands on Attack with 20 left. A value equal to the total
    /// falls through to the last entry, and an empty list throws on the final index.
    /// </summary>
    private FSM getRandFSM() {
        float probTotal = 0.0f;
        foreach (FSM state in fsmStateList) {
            probTotal += state.probability;
        }

        float randValue = Random.value * probTotal;
        for (int i = 0; i < fsmStateList.Count; i++) {
            if (randValue < fsmStateList[i].probability) {
                return fsmStateList[i];
            }
            randValue -= fsmStateList[i].probability;
        }

        return fsmStateList[fsmStateList.Count - 1];
    }
        
    /// <summary>
    /// Random.Range on ints excludes its upper bound, hence max + 1: the three styles are equally
    /// likely, and only Normal or Charge are drawn while the hero's dive is on cooldown.
    /// </summary>
    private AI_ATTACK_STATE getRandAttackState() {
        int min = (int)AI_ATTACK_STATE.Normal, max = (int)AI_ATTACK_STATE.Dive;
        if (_hero.dive.isOnCooldown) {
            max--;
        }
        return (AI_ATTACK_STATE)Random.Range(min, max + 1);
    }

    /// <summary>
    /// Returns null when the attack zone holds no parts, otherwise one of them chosen uniformly at
    /// random.
    /// </summary>
    private BossPart getNewBossPart() {
        List<BossPart> validParts = HeroAI_AttackZone.instance._validParts;
        int bpCount = validParts.Count;
        if (bpCount == 0) { 
            return null;
        } else if (bpCount == 1) {
            return validParts[0]; // Select body
        }else {
            return validParts[Random.Range(0, bpCount)];
        }
    }

    /// <summary>
    /// In debugMode, draws red lines along the agent's path, a sphere at each corner (red at the
    /// path end, magenta elsewhere) and a unit cube at currentAttackPos.
    /// </summary>
    public void OnDrawGizmos() {
        if (_aiManager == null || !_aiManager.debugMode) {
            return;
        }

        if (_agent == null) {
            return;
        }

        NavMeshPath path = _agent.path;

        for (int i = 1; i < path.corners.Length; i++) {
            Gizmos.color = Color.red;
            Vector3 prevCorner = path.corners[i - 1], currCorner = path.corners[i];
            Gizmos.DrawLine(prevCorner, currCorner);

            if (path.corners[i] != _agent.pathEndPosition) {
                Gizmos.color = Color.magenta;
            }
            Gizmos.DrawSphere(path.corners[i], 0.5f);
        }

        Gizmos.DrawCube(currentAttackPos, Vector3.one);
    }

    /// <summary>
    /// Touching a FractureLerp piece starts the same fall as a broken platform; this is skipped
    /// while already falling.
    /// </summary>
    void OnCollisionEnter(Collision col) {        
        if (!isFalling) {
            FractureLerp brokenPiece = col.gameObject.GetComponent<FractureLerp>();
            if (brokenPiece != null) {
                isFalling = true;
                isJumping = false;
                _agent.enabled = false;
                waypoint = null;
                _hero.currentState = Hero.E_State.Falling;
            }
        }
    }

    /// <summary>
    /// While falling, contact with an Obstacle-tagged object or an unbroken Platform ends the fall
    /// and restarts from Idle with fresh helper state. Otherwise, continued contact with a Pillar
    /// adds time, and after maxStuckTime the agent's path and the timer are cleared.
    /// </summary>
    void OnCollisionStay(Collision col) {
        if (isFalling) {
            GameObject obj = col.gameObject;
            if (obj.tag == "Obstacle" || (obj.GetComponent<Platform>() != null && obj.GetComponent<Platform>()._isBroken == false)) {
                isFalling = false;
                isJumping = false;
                foundNewPoint = false;
                _agent.enabled = true;
                currentState = AI_STATE.Idle;
                attack.reset(); jump.reset();
            }
        } else {
            Pillar pillar = col.gameObject.GetComponent<Pillar>();
           
            // Temporary solution
            if (pillar != null) {
                if (currentStuckTime < maxStuckTime) {
                    currentStuckTime += Time.deltaTime;
                } else {                                         
                    currentStuckTime = 0.0f;                    
                    _agent.ResetPath();
                }              
            }
        }
    }

    /// <summary>
    /// Leaving a pillar restarts the stuck timer, so only uninterrupted contact counts.
    /// </summary>
    void OnCollisionExit(Collision col) {
        Pillar pillar = col.gameObject.GetComponent<Pillar>();
        if (pillar != null) {            
            currentStuckTime = 0.0f;
        }
    }
}
