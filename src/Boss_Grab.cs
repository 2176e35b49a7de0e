using UnityEngine;

[System.Serializable]
public class Boss_Grab : Ability
{
    [Range(0, 1), Tooltip("Trigger value past which the hand grabs.")]
    public float triggerPoint = 0.8f;
    [Tooltip("Seconds the swipe stays off after a throw, so the thrown hero is not swiped at once.")]
    public float swipeOffAfterRelease = 0.5f;

    private BossHand hand;
    private GrabCollider grabCollider;
    private Grabbable grabbed;

    public void Init(BossHand bossHand)
    {
        hand = bossHand;
        grabCollider = hand.GetComponentInChildren<GrabCollider>();
        grabCollider.Init();
    }

    /// <summary>
    /// Grabs the first grabbable in the grab collider unless something is held already.
    /// </summary>
    public void TryGrab()
    {
        if (grabbed == null && grabCollider.hitGrabbables.Count > 0)
        {
            grabbed = grabCollider.hitGrabbables[0];
            grabbed.GetGrabbed(grabCollider.transform);
        }
    }

    /// <summary>
    /// Throws what this hand still holds with the hand's velocity and switches the swipe off for a moment.
    /// </summary>
    public void Release()
    {
        if (grabbed != null)
        {
            grabbed.Release(grabCollider.transform, hand.TrueVelocity());
            grabbed = null;
            hand.swipe.active = false;
            hand.StartCoroutine(hand.C_EnableHandCollisionsAfterDuration(swipeOffAfterRelease));
        }
    }

    public void Update()
    {
        // The hand model stays closed while it holds something.
        hand.animator.SetBool("Grab", grabbed != null);
    }

    public void ClearColliderList()
    {
        grabCollider.hitGrabbables.Clear();
    }
}
