/*
 * Drives one pooled hero swing. On creation it asks the hero's Hero_Attack to assign its pivot
 * objects, links the child trigger back to itself, finds the two trail objects and, once, gives
 * Hero_Attack a base swing scale. SetValues arms the instance for a new swing. Update then sweeps
 * the pivot's local Y angle from the start rotation to the end rotation over the attack's
 * duration, and fades the trails near the end. When the time runs out, the instance detaches from
 * its parent, waits for the trails to finish, reparents itself and deactivates. hasHit is shared
 * with Hero_AttackInstanceTrigger and limits each swing to one hit.
 */
using System.Collections;
using UnityEngine;

public class Hero_AttackInstance : MonoBehaviour
{
    private GameObject attackRotation;

    private GameObject attackPivot;

    private Transform parentTransform;

    internal float damage;

    internal float chargePercentage;

    internal bool hasHit;

    public GameObject normalTrail;

    public GameObject chargedTrail;

    private float trailMinTime = 0f;

    private float trailMaxTime = 0.6f;

    private float trailFinishTime = 0.6f;

    private float lerpTimer;

    private float lerpDuration;

    private Vector3 lerpStartRotation;

    private Vector3 lerpEndRotation;

    private void Awake()
    {
        Hero_Attack attack = Singleton<GameManager>.Instance.hero.attack;
        attack.SetAttackInstancePivotPoints(this);

        // The hierarchy is fixed: child 0/0/1 holds the trigger, child 0/0/0/0 is the normal trail
        // and child 0/0/0/1 is the charged trail.
        transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Hero_AttackInstanceTrigger>().SetParentAttackInstance(this);

        normalTrail = transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject;
        chargedTrail = transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).gameObject;

        // attackPivot is read right after SetAttackInstancePivotPoints, so it must be assigned by
        // then. A zero scale means no base has been stored yet. Example: pivot scale (1,1,1) with
        // width 2, height 1 and reach 3 stores (2,1,3).
        if (attack.GetScale() == Vector3.zero)
        {
            attack.SetScale(new Vector3(attackPivot.transform.localScale.x * attack.width, attackPivot.transform.localScale.y * attack.height, attackPivot.transform.localScale.z * attack.reach));
        }
    }

    private void Update()
    {
        Rotate(Singleton<GameManager>.Instance.hero.attack);
    }

    private void Rotate(Hero_Attack attack)
    {
        if (lerpTimer < attack.duration)
        {
            lerpTimer += Time.deltaTime;
            // Vector3.Lerp clamps t, so the last frame's overshoot past 1 holds the end rotation.
            // Example: duration 0.3 puts t at 0.9 once lerpTimer reaches 0.27.
            float t = (lerpTimer / attack.duration);

            attackPivot.transform.localEulerAngles = Vector3.Lerp(lerpStartRotation, lerpEndRotation, t);

            if (t < 0.9f) //start trail fade at 90% of attack duration
            {
                normalTrail.GetComponent<TrailRenderer>().time = trailMaxTime;
                // The charged trail's TrailRenderer sits on its first child, not on the trail
                // object itself.
                chargedTrail.transform.GetChild(0).GetComponent<TrailRenderer>().time = trailMaxTime;
            }
            else //finish
            {
                // Each frame keeps 40% of the remaining trail time, for example 0.6, then 0.24,
                // then 0.096.
                normalTrail.GetComponent<TrailRenderer>().time = Mathf.Lerp(normalTrail.GetComponent<TrailRenderer>().time, trailMinTime, 0.6f);
                chargedTrail.transform.GetChild(0).GetComponent<TrailRenderer>().time = Mathf.Lerp(chargedTrail.transform.GetChild(0).GetComponent<TrailRenderer>().time, trailMinTime, 0.6f);
            }
        }
        else //attack rotation time finished
        {
            // Marking the swing as hit stops the trigger from dealing damage after the sweep.
            // Unparenting leaves the trail in world space while it fades.
            hasHit = true;
            transform.SetParent(null);
            StartCoroutine(C_WaitForTrailFinishAndDisableInstance());
        }
    }

    public void SetValues(float damage, float chargePercentage, Vector3 attackScale, int combo, float facingAngle, float maxRotationModifierZ, float startRotationY, float endRotationY)
    {
        this.damage = damage;
        this.chargePercentage = chargePercentage;

        attackPivot.transform.localScale = attackScale;
        // Only a charge of exactly 1 selects the charged trail. Any smaller value uses the normal
        // one.
        if (chargePercentage == 1)
        {
            normalTrail.SetActive(false);
            chargedTrail.SetActive(true);
        }
        else
        {
            normalTrail.SetActive(true);
            chargedTrail.SetActive(false);
        }

        float newRotationModifierZ = Random.Range(-maxRotationModifierZ, maxRotationModifierZ);
        attackRotation.transform.localEulerAngles = new Vector3(attackRotation.transform.localEulerAngles.x, attackRotation.transform.localEulerAngles.y, newRotationModifierZ);
        // Odd combo steps swing from start to end and even steps swing back, so consecutive swings
        // alternate direction.
        if (combo % 2 == 1)
        {
            lerpStartRotation = new Vector3(transform.localEulerAngles.x, startRotationY, transform.localEulerAngles.z);
            lerpEndRotation = new Vector3(transform.localEulerAngles.x, endRotationY, transform.localEulerAngles.z);
        }
        else
        {
            lerpStartRotation = new Vector3(transform.localEulerAngles.x, endRotationY, transform.localEulerAngles.z);
            lerpEndRotation = new Vector3(transform.localEulerAngles.x, startRotationY, transform.localEulerAngles.z);
        }
        hasHit = false;

        lerpTimer = 0;
        // The pivot is snapped to the start angle so that no frame shows the previous swing's
        // final angle.
        attackPivot.transform.localEulerAngles = lerpStartRotation;

        // The parent is cached on the first call so the instance can be reattached after it
        // detaches at the end of the swing.
        if (parentTransform == null)
        {
            parentTransform = transform.parent;
        }

        transform.position = parentTransform.position;
    }

    public void SetAttackRotation(GameObject attackRotation)
    {
        this.attackRotation = attackRotation;
    }

    public void SetAttackPivot(GameObject attackPivot)
    {
        this.attackPivot = attackPivot;
    }

    private IEnumerator C_WaitForTrailFinishAndDisableInstance()
    {
        // trailFinishTime equals trailMaxTime, so the longest trail has faded before the object is
        // disabled.
        yield return new WaitForSeconds(trailFinishTime);

        transform.SetParent(parentTransform);
        gameObject.SetActive(false);
    }
}
