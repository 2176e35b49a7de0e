using UnityEngine;

/// <summary>
/// Walk steering: drives the agent velocity and hands off-mesh links to the jump.
/// </summary>
public class HeroAI_Walking : AI {
    private bool foundNewpoint;
    private Pillar currPillar; // Used for when hero is passing through an obstacle

    public override void reset() {
        hasTarget = false; currPillar = null;
    }

    public void WalkUpdate() {
        Vector3 dir = getNextPos() - _hero.transform.position;
        dir = dir.normalized;

        _hero.facingDirection = dir;

        if (!_agent.isOnOffMeshLink) { // Check if there's an off mesh link
            if (isMoving()) { // Check if it's moving       
                _agent.velocity = dir * _hero.movementSpeed;
                dir = dir * _hero.movementSpeed * Time.deltaTime; // Update the direction vector    

                float dirMag = dir.magnitude;
                _hero.heroAnimatorController.SetSpeed(dirMag);
            }
        } else if (!AI.heroAi._jump._isJumping) {
            OffMeshLinkData linkData = _agent.currentOffMeshLinkData;
            AI.heroAi.tryHeroJump(linkData.endPos);
        } else {
            if (_hero.IsOnSomethingNoBoss(AI.heroAi.distToGround)) {
                _agent.CompleteOffMeshLink();
                // A reset is required or the next link would never trigger a jump.
                AI.heroAi._jump.reset();
            }
        }
    }
}
