/*
 * One damageable piece of the boss. Init caches the mesh components, tags the object Boss, derives
 * the damage multiplier from the resistance and fills health. TakeDamage scales each hit by that
 * multiplier and forwards it to BossManager's total health. Unless health is infinite, it also
 * lowers the part's own health and calls the overridable OnBreak when that reaches zero. Every hit
 * rumbles the boss hand controllers and flashes the body. isGrounded and the gizmos both use a
 * 4-unit line straight down.
 */
using UnityEngine;

public class BossPart : MonoBehaviour {

    internal MeshRenderer meshRenderer;
    [Range(0, 1),Tooltip("Reduces damage taken.")]
    public float damageResistancePercentage = 0;

    internal MeshFilter meshFilter;
    public bool infiniteHealth = true;
    public float maxHealth = 10000f;
    public float currentHealth = 10000f;
    /// <summary>
    /// Set by UpdateResistances from the resistance. For example, a resistance of 0.25 gives a
    /// multiplier of 0.75.
    /// </summary>
    protected float damageTakingMultiplier = 1;

    [ContextMenu("Initialize")]
    public virtual void Init() {
        meshRenderer = GetComponent<MeshRenderer>();
        meshFilter = GetComponent<MeshFilter>();
        gameObject.transform.tag = "Boss";
        // The multiplier must be set before any hit lands; OnValidate recomputes it after
        // inspector edits.
        UpdateResistances();
        currentHealth = maxHealth;
    }

    void OnValidate()
    {
        UpdateResistances();
    }

    public void Heal(float amount) {
        currentHealth += amount;
        if (currentHealth > maxHealth)
        {
            currentHealth = maxHealth;
        }
    }

    //Takes damage and updates the UI
    public virtual void TakeDamage(float amount, float chargePercentage = 0f)
    {
        if (currentHealth > 0)
        {
            if (!infiniteHealth)
            {
                // The hit is capped at the part's remaining health, so the boss total never loses
                // more than the part had left. For example, with 30 left and a scaled hit of 50,
                // only 30 is forwarded.
                float damage = Mathf.Clamp(amount * damageTakingMultiplier, 0, currentHealth);
                Singleton<BossManager>.Instance.TakeDamage(damage);
                currentHealth -= damage;
                if (currentHealth <= 0)
                {
                    // OnBreak runs before health is set to 0. Because the outer check needs health
                    // above 0, a broken part forwards no more damage.
                    OnBreak();
                    currentHealth = 0;
                }
            }else
            {
                // Parts with infinite health keep their own health unchanged and only pass the
                // scaled damage on.
                float damage = amount * damageTakingMultiplier;
                Singleton<BossManager>.Instance.TakeDamage(damage);
            }
        }
        //Rumble and flash material to indicate damage taken
        Rumble(Singleton<BossManager>.Instance.heroHitsBossPart);
        Singleton<BossManager>.Instance.bossBody.damageFlashing.StartFlash();
    }

    void UpdateResistances() {
        damageTakingMultiplier = 1f - damageResistancePercentage;
    }

    internal virtual void OnBreak() {
        //Override to do something whenever damaged boss part is unable to survive more damage
    }

    internal virtual void Rumble(BossManager.Vibration vibrationSettings) {
        //Rumble handles
        foreach (BossHand bossHand in Singleton<BossManager>.Instance.bossHands)
        {
            // Every boss hand controller pulses for the configured seconds, converted to frames.
            bossHand.controllerActions.TriggerHapticPulse(BossManager.VibrationDuration(vibrationSettings.duration), vibrationSettings.strength);
        }
    }

    internal virtual void Rumble(BossManager.ScalingVibration vibrationSettings, float chargePercentage = 0f)
    {
        //Rumble handles
        foreach (BossHand bossHand in Singleton<BossManager>.Instance.bossHands)
        {
            // Strength blends from min to max by chargePercentage. A charge outside 0..1 falls
            // back to min.
            bossHand.controllerActions.TriggerHapticPulse(BossManager.VibrationDuration(vibrationSettings.duration), BossManager.ScalingVibrationStrength(vibrationSettings.minStrength, vibrationSettings.maxStrength, chargePercentage));
        }
    }



    public void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down * 4);

        if (meshFilter != null)
        {
            // The shared mesh is read, so no mesh copy is made, also in the editor.
            Vector3 max = transform.TransformPoint(meshFilter.sharedMesh.bounds.max);
            Vector3 min = transform.TransformPoint(meshFilter.sharedMesh.bounds.min);

            // Marks the world-space corners of the mesh bounds with unit cubes. These only show
            // once Init has cached the mesh filter.
            Gizmos.DrawCube(max, Vector3.one);
            Gizmos.DrawCube(min, Vector3.one);
        }
    }

    public bool isGrounded()
    {
        // The part counts as grounded if any hit within 4 units below it is tagged Obstacle or
        // Platform. Other hits are skipped.
        RaycastHit[] hits = Physics.RaycastAll(transform.position, Vector3.down, 4);
        foreach (RaycastHit hit in hits)
        {
            if (hit.transform.CompareTag("Obstacle") || hit.transform.CompareTag("Platform"))
            {
                return true;
            }
        }
        return false;
    }

    void OnTriggerExit(Collider col)
    {
        if (Singleton<GameManager>.Instance.useExperimentalScripts)
        {
        }
    }
}
