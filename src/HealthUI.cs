using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a health fraction as the fill of its bar; hidden until Show.
/// </summary>
public class HealthUI : MonoBehaviour
{
    public Image healthBar;

    public void UpdateHealth(float healthPercentage)
    {
        healthBar.fillAmount = healthPercentage;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
