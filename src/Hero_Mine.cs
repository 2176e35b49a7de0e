/*
 * Drops an active copy of the mine prefab at the bottom of the hero's capsule, plays the spawn
 * effect there and starts the cooldown, but only while isOnCooldown is false.
 */
using UnityEngine;

/// <summary>
/// Drops a mine at the hero's feet and starts the cooldown.
/// </summary>
[System.Serializable]
public class Hero_Mine : Ability
{
    [Header("Skill specific values")]
    [Tooltip("Inactive mine object copied at each use")]
    public GameObject minePrefab;

    public void Use()
    {
        if (!isOnCooldown)
        {
            Hero hero = Singleton<GameManager>.Instance.hero;
            // A capsule of height 2 at Y scale 1 puts this point 1 unit below its centre.
            Vector3 feet = hero.transform.TransformPoint(hero.capsuleCollider.center) + Vector3.down * hero.capsuleCollider.height * hero.transform.lossyScale.y / 2;

            GameObject mine = Object.Instantiate(minePrefab, feet, Quaternion.identity);
            mine.SetActive(true);
            Singleton<EffectPoolManager>.Instance.heroEffects.mineSpawn.PlayEffect(feet);

            StartCooldown();
        }
    }
}
