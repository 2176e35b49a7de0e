/*
 * Applies a swing's damage on trigger contact. It checks for a BossPart first and then for a
 * BossHandCollider, and only while the owning instance's hasHit is false, so one swing damages at
 * most one target. A hit sets hasHit and plays an effect at an estimated contact point, turned to
 * face a point above the hero, with the effect chosen by whether the swing was fully charged.
 */
using UnityEngine;

public class Hero_AttackInstanceTrigger : MonoBehaviour
{
    public Hero_AttackInstance parentAttackInstance;

    private float heroPositionOffsetY = 3;

    private void OnTriggerEnter(Collider otherCollider)
    {
        BossPart bp = otherCollider.GetComponent<BossPart>();
        if (!parentAttackInstance.hasHit && bp != null)
        {
            bp.TakeDamage(parentAttackInstance.damage, parentAttackInstance.chargePercentage);
            ValidHit();
        }
        else
        {
            BossHandCollider bhc = otherCollider.GetComponent<BossHandCollider>();
            if (!parentAttackInstance.hasHit && bhc != null)
            {
                bhc.TakeDamage(parentAttackInstance.damage, parentAttackInstance.chargePercentage);
                ValidHit();
            }
        }
    }

    private void ValidHit()
    {
        parentAttackInstance.hasHit = true;

        Vector3 hitPosition = GetHitPosition();
        // The effect faces a point 3 units above the hero's root, not the root itself.
        Vector3 heroPos = Singleton<GameManager>.Instance.hero.transform.position + Vector3.up * heroPositionOffsetY;
        Vector3 dirNorm = (heroPos - hitPosition).normalized;
        Quaternion hitRotation = Quaternion.LookRotation(dirNorm);

        if (parentAttackInstance.chargePercentage == 1)
        {
            Singleton<EffectPoolManager>.Instance.heroEffects.chargeBlast.PlayEffect(hitPosition, hitRotation);
        }
        else
        {
            Singleton<EffectPoolManager>.Instance.heroEffects.attackHit.PlayEffect(hitPosition, hitRotation);
        }
    }

    public void SetParentAttackInstance(Hero_AttackInstance AttackInstance)
    {
        parentAttackInstance = AttackInstance;
    }

    private Vector3 GetHitPosition()
    {
        // A 2-unit ray along the trigger's forward axis finds the contact surface.
        RaycastHit hit;
        float length = 2f;
        if (Physics.Raycast(transform.position, transform.forward, out hit, length))
        {
            return hit.point;
        }
        // Without a ray hit, the point lies half the trigger's local X scale ahead. Example: scale
        // x 4 gives 2 units forward.
        return transform.position + transform.localScale.x * transform.forward * 0.5f;
    }
}
