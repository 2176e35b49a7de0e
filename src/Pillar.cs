using UnityEngine;

/// <summary>
/// A pillar the navmesh routes round; the hero AI switches its obstacle off while passing it.
/// </summary>
[RequireComponent(typeof(NavMeshObstacle))]
public class Pillar : MonoBehaviour {
    private NavMeshObstacle obstacle;

    public NavMeshObstacle _obstacle { get { return obstacle; } }

    void Awake() {
        obstacle = GetComponent<NavMeshObstacle>();
    }
}
