using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Boss_Swipe : Ability
{
    [Header("Skill specific values")]
    public float maxDamage = 60f;
    [Tooltip("Hand speed (units per second) a contact needs to count as a swipe.")]
    public float tresholdDistancePerSecond = 5f;
    [Tooltip("Hand speed (units per second) that deals maxDamage.")]
    public float maxDamageDistancePerSecond = 25f;
    [Tooltip("Physics steps over which the hand's speed is measured.")]
    public int speedSteps = 5;
    [Tooltip("Off for a moment after a throw; the hand's contacts do nothing then.")]
    public bool active = true;

    private List<Vector3> lastPositions = new List<Vector3>();

    public void Init(BossHand hand)
    {
        lastPositions.Clear();
        lastPositions.Add(hand.transform.position);
    }

    /// <summary>
    /// Records the hand's position at each physics step, keeping the last speedSteps.
    /// </summary>
    public void FixedUpdate(Transform hand)
    {
        lastPositions.Add(hand.position);
        if (lastPositions.Count > speedSteps)
        {
            lastPositions.RemoveAt(0);
        }
    }

    /// <summary>
    /// Damage grows with the distance the hand covered per second since the oldest recorded
    /// step, up to maxDamage at maxDamageDistancePerSecond; an inactive swipe deals none.
    /// </summary>
    public float Damage(Transform hand)
    {
        if (!active || lastPositions.Count == 0)
        {
            return 0f;
        }
        float distancePerSecond = Vector3.Distance(hand.position, lastPositions[0]) / (lastPositions.Count * Time.fixedDeltaTime);
        return maxDamage * Mathf.Clamp01(distancePerSecond / maxDamageDistancePerSecond);
    }
}
