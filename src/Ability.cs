using UnityEngine;

/// <summary>
/// Cooldown state for a boss skill; the coroutines run on the Cooldown singleton.
/// </summary>
public class Ability{

    public bool isOnCooldown;
    [Tooltip("UI element that shows ability cooldown, can be left null.")]
    public UI_AbilityCooldown cooldownMeter;
    [Tooltip("Cooldown duration after usage")]
    public float cooldown = 1f;

    public virtual void StartCooldown(float delay = 0) {
        Singleton<Cooldown>.Instance.StartCoroutine(Singleton<Cooldown>.Instance.InitiateCooldown(this, delay));
        if (cooldownMeter) {
            cooldownMeter.StartCooldown(cooldown);
        }
    }

    public void Refresh() {
        // StopCoroutine is given a new enumerator, not the one StartCooldown started, while the
        // flag is reset right here.
        Singleton<Cooldown>.Instance.StopCoroutine(Singleton<Cooldown>.Instance.InitiateCooldown(this, 0f));
        isOnCooldown = false;
    }
}
