using UnityEngine;

/// <summary>
/// A pillar the navmesh routes round; the hero AI switches its obstacle off while passing it.
/// </summary>
[RequireComponent(typeof(NavMeshObstacle))]
public class Pillar : MonoBehaviour {
    private NavMeshObstacle obsatcle;

    public NavMeshObstacle _obsatcle { get { return obsatcle; } }

    void Awake() {
        obsatcle = GetComponent<NavMeshObstacle>();
    }
}
