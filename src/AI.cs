using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the hero AI and its parts. HeroAI makes its parts with new, so the hero and the agent
/// are kept static: what HeroAI.Start sets is what every part reaches.
/// </summary>
public class AI : MonoBehaviour {
    public static HeroAI heroAi;

    private static Hero hero;
    private static NavMeshAgent agent;

    protected bool hasTarget; // A target or point has been acquired

    protected Hero _hero { get { return hero; } set { hero = value; } }
    protected NavMeshAgent _agent { get { return agent; } set { agent = value; } }
    protected AIManager _aiManager { get { return Singleton<AIManager>.Instance; } }

    protected bool isAtPoint() {
        return !_agent.pathPending && _agent.remainingDistance <= _agent.stoppingDistance;
    }

    protected bool isMoving() {
        return _agent.hasPath && !isAtPoint();
    }

    protected Vector3 getNextPos() {
        return _agent.steeringTarget;
    }

    /// <summary>
    /// True when pos lies inside the box spanned by bottomLeft and topRight, edges included.
    /// </summary>
    protected bool AABB(Vector3 pos, Vector3 topRight, Vector3 bottomLeft) {
        return pos.x >= bottomLeft.x && pos.x <= topRight.x &&
               pos.y >= bottomLeft.y && pos.y <= topRight.y &&
               pos.z >= bottomLeft.z && pos.z <= topRight.z;
    }

    /// <summary>
    /// The mesh vertex, in world space, closest to pos.
    /// </summary>
    protected Vector3 getClosestPosFromMesh(MeshFilter meshFilter, Vector3 pos) {
        Transform meshTransform = meshFilter.transform;
        Vector3 closest = meshTransform.position;
        float closestDist = Mathf.Infinity;
        foreach (Vector3 vertex in meshFilter.mesh.vertices) {
            Vector3 worldPos = meshTransform.TransformPoint(vertex);
            float dist = (worldPos - pos).sqrMagnitude;
            if (dist < closestDist) {
                closestDist = dist;
                closest = worldPos;
            }
        }
        return closest;
    }

    /// <summary>
    /// Safe waypoints whose platform, if any, is not broken.
    /// </summary>
    protected List<Waypoint> getSafePoint() {
        List<Waypoint> list = new List<Waypoint>();
        foreach (Waypoint wp in FindObjectsOfType<Waypoint>()) {
            if (wp._safePoint && (wp._platform == null || !wp._platform._isBroken)) {
                list.Add(wp);
            }
        }
        return list;
    }

    /// <summary>
    /// A random waypoint of the list, or null when it is empty.
    /// </summary>
    protected Waypoint getRandWaypoint(List<Waypoint> waypoints) {
        if (waypoints.Count == 0) {
            return null;
        }
        return waypoints[Random.Range(0, waypoints.Count)];
    }

    protected Pillar getClosestPillarToHero() {
        Pillar closest = null;
        float closestDist = Mathf.Infinity;
        foreach (Pillar pillar in FindObjectsOfType<Pillar>()) {
            float dist = (pillar.transform.position - _hero.transform.position).sqrMagnitude;
            if (dist < closestDist) {
                closestDist = dist;
                closest = pillar;
            }
        }
        return closest;
    }

    /// <summary>
    /// Marks the hero as jumping; the parts add their own work.
    /// </summary>
    public virtual void setToJump() {
        _hero.currentState = Hero.E_State.Jumping;
    }

    /// <summary>
    /// Turns the hero toward the point and marks it as jumping.
    /// </summary>
    public virtual void setToJump(Vector3 posToJumpTo) {
        Vector3 dir = posToJumpTo - _hero.transform.position;
        dir.y = 0.0f;
        _hero.facingDirection = dir.normalized;
        setToJump();
    }

    public virtual void resetJump() {
        reset();
    }

    /// <summary>
    /// Drops the acquired target or point.
    /// </summary>
    public virtual void reset() {
        hasTarget = false;
    }
}
