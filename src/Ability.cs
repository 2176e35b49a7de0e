/*
 * Holds the cooldown state of one ability. StartCooldown runs a cooldown coroutine on the Cooldown
 * singleton and, if a meter is set, starts the UI meter. Refresh cancels that coroutine and clears
 * isOnCooldown.
 */
using UnityEngine;

public class Ability{

    public bool isOnCooldown;
    [Tooltip("UI element that shows ability cooldown, can be left null.")]
    public UI_AbilityCooldown cooldownMeter;
    [Tooltip("Cooldown duration after usage")]
    public float cooldown = 1f;
    private System.Collections.IEnumerator cooldownRoutine;

    public virtual void StartCooldown(float delay = 0) {
        // Ability is not a MonoBehaviour, so the coroutine runs on the Cooldown singleton. Each
        // call overwrites the stored reference that Refresh uses.
        Singleton<Cooldown>.Instance.StartCoroutine(cooldownRoutine = Singleton<Cooldown>.Instance.InitiateCooldown(this, delay));
        // The meter is given the cooldown length, not the delay.
        if (cooldownMeter) {
            cooldownMeter.StartCooldown(cooldown);
        }
    }

    public void Refresh() {
        // Stops the cooldown that StartCooldown started last, so it cannot set the flag again.
        if (cooldownRoutine != null) Singleton<Cooldown>.Instance.StopCoroutine(cooldownRoutine);
        isOnCooldown = false;
    }
}
