using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holding attack charges it; releasing swings a free pooled Hero_AttackInstance under the hero,
/// its damage between minDamage and maxDamage by the charge.
/// </summary>
[System.Serializable]
public class Hero_Attack : Ability
{
    [Header("Skill specific values")]
    public float minDamage = 5;
    public float maxDamage = 20;
    [Tooltip("Seconds of holding for a full charge")]
    public float chargeTime = 1f;
    [Tooltip("Swing time of one attack instance")]
    public float duration = 0.2f;
    public float width = 1;
    public float height = 1;
    public float reach = 3;
    [Tooltip("Swings closer together than this count up the combo")]
    public float comboTime = 0.8f;
    public float maxRotationModifierZ = 20;
    public float startRotationY = -70;
    public float endRotationY = 70;

    [Header("References")]
    [Tooltip("Copied under the hero when every instance is busy")]
    public GameObject attackInstancePrefab;
    public HeroChargeUI chargeUI;

    private Vector3 scale;
    private float chargeTimer;
    private bool charging;
    private int combo;
    private float lastAttackTime = float.MinValue;
    private List<Hero_AttackInstance> attackInstances = new List<Hero_AttackInstance>();

    /// <summary>
    /// Called from each instance's Awake: hands it its rotation and pivot children and pools it.
    /// </summary>
    public void SetAttackInstancePivotPoints(Hero_AttackInstance attackInstance)
    {
        attackInstance.SetAttackRotation(attackInstance.transform.GetChild(0).gameObject);
        attackInstance.SetAttackPivot(attackInstance.transform.GetChild(0).GetChild(0).gameObject);
        if (!attackInstances.Contains(attackInstance))
        {
            attackInstances.Add(attackInstance);
        }
    }

    public Vector3 GetScale()
    {
        return scale;
    }

    public void SetScale(Vector3 scale)
    {
        this.scale = scale;
    }

    public bool isChargeFull()
    {
        return chargeTimer >= chargeTime;
    }

    private float ChargePercentage()
    {
        return Mathf.Clamp01(chargeTimer / chargeTime);
    }

    /// <summary>
    /// Runs every frame the attack is held.
    /// </summary>
    public void ChargeAttack(Hero hero)
    {
        if (!charging)
        {
            charging = true;
            chargeTimer = 0;
            hero.heroAnimatorController.StartChargeSlashCharge();
        }

        bool wasFull = isChargeFull();
        chargeTimer += Time.deltaTime;
        if (!wasFull && isChargeFull())
        {
            Singleton<EffectPoolManager>.Instance.heroEffects.chargeFullFlash.PlayEffect(hero);
        }
        chargeUI.UpdateCharge(ChargePercentage());
    }

    /// <summary>
    /// Releases the swing with the charge held so far; without a charge it is a normal swing.
    /// </summary>
    public void StopAttack(Hero hero)
    {
        float chargePercentage = charging ? ChargePercentage() : 0;
        charging = false;
        chargeTimer = 0;

        if (isOnCooldown)
        {
            return;
        }

        combo = Time.time - lastAttackTime <= comboTime ? combo + 1 : 1;
        lastAttackTime = Time.time;

        Hero_AttackInstance attackInstance = GetFreeAttackInstance(hero);
        // A reused instance was detached while fading, so it turns with the hero again.
        attackInstance.transform.localRotation = Quaternion.identity;
        float damage = Mathf.Lerp(minDamage, maxDamage, chargePercentage);
        float facingAngle = Quaternion.LookRotation(hero.facingDirection).eulerAngles.y;
        attackInstance.SetValues(damage, chargePercentage, scale, combo, facingAngle, maxRotationModifierZ, startRotationY, endRotationY);

        if (chargePercentage == 1)
        {
            hero.heroAnimatorController.PlayChargeSlash();
        }
        else
        {
            hero.heroAnimatorController.PlaySlash();
        }
        StartCooldown();
    }

    /// <summary>
    /// An inactive instance is free; when all are busy a new one is made from the prefab.
    /// </summary>
    private Hero_AttackInstance GetFreeAttackInstance(Hero hero)
    {
        foreach (Hero_AttackInstance attackInstance in attackInstances)
        {
            if (!attackInstance.gameObject.activeSelf)
            {
                attackInstance.gameObject.SetActive(true);
                return attackInstance;
            }
        }
        GameObject newInstance = Object.Instantiate(attackInstancePrefab, hero.transform.position, hero.transform.rotation);
        newInstance.transform.SetParent(hero.transform);
        newInstance.SetActive(true);
        return newInstance.GetComponent<Hero_AttackInstance>();
    }
}
