using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A meter that empties when an ability is used and refills over its cooldown.
/// </summary>
[RequireComponent(typeof(Image))]
public class UI_AbilityCooldown : MonoBehaviour
{
    private Image cooldownMeter;
    private float cooldownTime;
    private float elapsedTime;

    void Awake()
    {
        cooldownMeter = GetComponent<Image>();
    }

    void Update()
    {
        // A cooldown of 0 refills the meter on the next frame.
        if (cooldownMeter.fillAmount < 1)
        {
            elapsedTime += Time.deltaTime;
            cooldownMeter.fillAmount = cooldownTime > 0 ? Mathf.Clamp01(elapsedTime / cooldownTime) : 1;
        }
    }

    public void StartCooldown(float seconds)
    {
        cooldownTime = seconds;
        elapsedTime = 0;
        cooldownMeter.fillAmount = 0;
    }
}
