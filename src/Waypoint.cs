/*
 * Holds inspector flags for one waypoint (attack point, safe point, in the air, near the boss) and
 * exposes them through read-only accessors. At Start it takes a Platform from its own object. If
 * the waypoint is not already marked in air and sits above the hero, it casts 2 units down. No hit
 * marks it as in air; a hit on a Platform makes that platform the waypoint's platform.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {

    #region Public Private Variables

    [Tooltip("Check if the waypoint is to attack the boss")]
    [SerializeField]
    private bool attackPoint;

    [Tooltip("Check if the waypoint is same for the AI")]
    [SerializeField]
    private bool safePoint;

    [Tooltip("Check if the waypoint is in air")]
    [SerializeField]
    private bool inAir;

    [Tooltip("Check if the waypoint is near a boss")]
    [SerializeField]
    private bool isBoss;


    private Platform platform;
    [SerializeField]
    private MeshFilter hittableBossPart;

    //Accessors
    public bool _attackPoint { get { return attackPoint; } }
    public bool _safePoint { get { return safePoint; } }

    public bool _inAir { get { return inAir; } }
    public bool _isBoss { get { return isBoss; } }

    public Vector3 _pos { get { return transform.position; } }

    public Platform _platform { get { return platform; } }

    public MeshFilter _hittableBossPart { get { return hittableBossPart; } }

    #endregion


    void Start()
    {
        platform = GetComponent<Platform>();
        // Start needs a Hero in the scene.
        Vector3 heroPosition = FindObjectOfType<Hero>().transform.position;
        if (!inAir)
        {
            if (transform.position.y > heroPosition.y)
            {
                RaycastHit hit;
                if (!Physics.Raycast(transform.position, Vector3.down, out hit, 2.0f))
                {
                    inAir = true;
                }
                else
                {
                    // A hit without a Platform keeps the platform found on this object.
                    if (hit.transform.GetComponent<Platform>() != null)
                    {
                        platform = hit.transform.GetComponent<Platform>();
                    }
                }
            }
        }
    }
}
