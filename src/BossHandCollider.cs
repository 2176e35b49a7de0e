using UnityEngine;

/// <summary>
/// Added by BossHand.Init to each of the hand's colliders: hits on it go to the hand and its
/// trigger contacts become the hand's swipes.
/// </summary>
public class BossHandCollider : MonoBehaviour
{
    internal BossHand bossHand;

    public void Init(BossHand hand)
    {
        bossHand = hand;
    }

    public void TakeDamage(float amount, float chargePercentage = 0f)
    {
        bossHand.TakeDamage(amount, chargePercentage);
    }

    void OnTriggerEnter(Collider other)
    {
        // While the swipe is off (just after a throw) the hand's contacts do nothing.
        if (bossHand.swipe.active)
        {
            bossHand.TriggerEntered(other);
        }
    }
}
