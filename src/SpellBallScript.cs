/*
 * Spins a two-part ball, grows it after a short wait, then pushes the hero with an explosion and
 * hides itself. It deactivates itself in Start, and OnEnable resets its timer and scale, so each
 * activation replays the same sequence.
 */
using UnityEngine;

public class SpellBallScript : MonoBehaviour
{
    private Vector3 baseScale;
    public float waitTimeToScale = 0.25f;
    public float waitTimeToExplode = 1.2f;
    public float scalingSpeed = 10;
    public float bigBallRotationSpeed = 40;
    public float smallBallRotationSpeed = 500;
    public float explosionForce = 15;
    public float explosionLift = 4;
    private float scaleTimer = 0;

    private Transform smallBall;
    void Start()
    {
        baseScale = new Vector3(1, 1, 1);
        smallBall = transform.GetChild(0).GetChild(0);
        // Hides the ball until other code activates it.
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        scaleTimer = 0;
        transform.localScale = baseScale;
    }

    void Update()
    {
        transform.Rotate(Vector3.up, bigBallRotationSpeed * Time.deltaTime);
        smallBall.Rotate(Vector3.up, -smallBallRotationSpeed * Time.deltaTime);
        scaleTimer += Time.deltaTime;
        if (scaleTimer >= waitTimeToScale)
        {
            // At a scalingSpeed of 10, scaling starts at 0.25 s and ends at 1.2 s, so the scale
            // reaches about 10.5.
            transform.localScale += new Vector3(scalingSpeed * Time.deltaTime, scalingSpeed * Time.deltaTime, scalingSpeed * Time.deltaTime);
        }
        if (scaleTimer >= waitTimeToExplode)
        {
            // The current x scale serves as the explosion radius, so the ball's size at the moment
            // of exploding sets its reach.
            Singleton<GameManager>.Instance.hero.rb.AddExplosionForce(explosionForce, transform.position, transform.localScale.x, explosionLift, ForceMode.Impulse);
            gameObject.SetActive(false);
        }
    }
}
