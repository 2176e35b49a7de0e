/*
 * Launches the hero toward a point for HeroAI: setToJump marks the hero Jumping and sets the
 * rigidbody velocity from getJumpForce, and _isJumping reports the jump until resetJump or reset
 * clears it.
 */
using UnityEngine;

public class HeroAI_Jump : AI {
    private Waypoint waypoint;

    private bool isJumping;
    private bool isFalling;
    private float jumpAngle = 80.0f;

    public bool _isJumping { get { return isJumping; } }

    /// <summary>
    /// Same steep 80° arc as HeroAI's getJumpForce: the horizontal distance plus the rise over tan
    /// θ sets the launch speed.
    /// </summary>
    private Vector3 getJumpForce(Vector3 startPos, Vector3 endPos) { // The force used to jump
        Vector3 distVector = endPos - startPos;

        float disToStartPos = distVector.y + _hero.capsuleCollider.height;
        distVector.y = 0.0f;
        float gravity = Physics.gravity.magnitude;

        float dist = distVector.magnitude;
        float radAngle = jumpAngle * Mathf.Deg2Rad;
        distVector.y = dist * Mathf.Tan(radAngle);
        dist += disToStartPos / Mathf.Tan(radAngle);

        float velocity = Mathf.Sqrt(dist * gravity / Mathf.Sin(2 * radAngle));

        return velocity * distVector.normalized;
    }

    public override void setToJump(Vector3 posToJumpTo) {
        _hero.currentState = Hero.E_State.Jumping;
        _hero.rb.velocity = getJumpForce(_hero.transform.position, posToJumpTo);
        isJumping = true;
    }

    public override void resetJump() {
        isJumping = false;
    }

    public override void reset() {
        isJumping = false;
        isFalling = false;
    }
}
