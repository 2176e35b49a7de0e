/*
 * Eases an Image's fill toward full every frame, while UpdateCharge sets the fill to a given
 * fraction from which it climbs back toward 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroChargeUI : MonoBehaviour
{
    private Image chargeBar;

    private float currentCharge;

    private float barFillSpeed = 6f;

    private float maxCharge = 1f;

    // Use this for initialization
    void Start()
    {
        chargeBar = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateBar();
    }

    void UpdateBar()
    {
        // Lerp closes part of the gap each frame: at 60 fps the factor is about 6 × 0.0167 ≈ 0.1,
        // so a fill of 0 becomes about 0.1.
        currentCharge = Mathf.Lerp(currentCharge, maxCharge, barFillSpeed * Time.deltaTime);
        chargeBar.fillAmount = currentCharge;


    }

    public void UpdateCharge(float currentChargePercentage)
    {
        currentCharge = currentChargePercentage;
    }
}
