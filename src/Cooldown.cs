using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the abilities' cooldowns, since Ability is no MonoBehaviour and cannot run coroutines.
/// </summary>
public class Cooldown : MonoBehaviour
{
    /// <summary>
    /// Marks the ability on cooldown at once, waits the delay and then the ability's cooldown, and
    /// clears the mark.
    /// </summary>
    public IEnumerator InitiateCooldown(Ability ability, float delay)
    {
        ability.isOnCooldown = true;
        yield return new WaitForSeconds(delay);
        yield return new WaitForSeconds(ability.cooldown);
        ability.isOnCooldown = false;
    }
}
