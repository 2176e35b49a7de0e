using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scene
{
    /// <summary>
    /// The hero AI's world: the AI manager (on when ai), the hero's NavMeshAgent and HeroAI, the
    /// JumpLinkManager, waypoints (four safe: two on the ground, one on a thin platform, one on the
    /// raised platform; one on the hero's raised platform and one in the air), a pillar beside the safe route, and a
    /// raised platform with a JumpPoint_Generator and an off-mesh link up onto it. Runs after BuildHero and BuildBoss:
    /// the hero and the attack zone exist.
    /// </summary>
    static void BuildAI(bool ai)
    {
        Obj("AIManager").AddComponent<AIManager>().activateAI = ai;

        // The agent goes on before the JumpLinkManager, whose Awake looks it up. It only walks
        // while it has a path, so the keyboard hero is not held by it.
        Hero hero = GameManager.Instance.hero;
        NavMeshAgent agent = hero.gameObject.AddComponent<NavMeshAgent>();
        agent.speed = hero.movementSpeed;
        agent.stoppingDistance = 1f;
        HeroAI heroAI = hero.gameObject.AddComponent<HeroAI>();
        SetAIField(heroAI, "fsmStateList", new List<HeroAI.FSM>
        {
            new HeroAI.FSM { state = HeroAI.AI_STATE.Idle, probability = 10 },
            new HeroAI.FSM { state = HeroAI.AI_STATE.Move, probability = 45 },
            new HeroAI.FSM { state = HeroAI.AI_STATE.Attack, probability = 45 },
        });
        Obj("JumpLinkManager").AddComponent<JumpLinkManager>();

        // A thin platform on the ground that the hero steps onto; broken, it drops the hero onto
        // its pieces and, when they glide back, onto the ground.
        Breakable(Box("AILowPlatform", new Vector3(-12, 0.05f, -8), new Vector3(6, 0.1f, 6), "Platform")).gameObject.AddComponent<Platform>();

        // A raised platform standing on the ground at its west edge: its generator lays jump links
        // round it, with end links only where the rays find ground (none off the west side). An
        // off-mesh link leads from the ground east of it up onto its top.
        GameObject high = Breakable(Box("AIHighPlatform", new Vector3(-26, 1.5f, 10), new Vector3(6, 3, 6), "Platform")).gameObject;
        high.AddComponent<Platform>();
        SetAIField(high.AddComponent<JumpPoint_Generator>(), "scale", high.transform.localScale);
        OffMeshLink link = Obj("OffMeshLink").AddComponent<OffMeshLink>();
        link.startTransform = Obj("LinkStart", link.transform, new Vector3(-20, 0, 10)).transform;
        link.endTransform = Obj("LinkEnd", link.transform, new Vector3(-24.5f, 3, 10)).transform;

        // Above the hero's start a waypoint looks 2 units down for its platform, or marks itself
        // in the air.
        AIWaypoint("WaypointLowPlatform", new Vector3(-12, 1.5f, -8), true);
        AIWaypoint("WaypointRight", new Vector3(10, 1.5f, -8), true);
        AIWaypoint("WaypointBack", new Vector3(0, 1.5f, -14), true);
        AIWaypoint("WaypointHighPlatform", new Vector3(-26, 4.5f, 10), true);
        AIWaypoint("WaypointRaisedPlatform", new Vector3(8, 4, 4), false);
        AIWaypoint("WaypointAir", new Vector3(0, 10, -8), false);

        // Beside the route between the safe points: the hero passes within reach without touching.
        Box("Pillar", new Vector3(3, 2, -5), new Vector3(1.5f, 4, 1.5f), "Obstacle").AddComponent<Pillar>();
    }

    static Waypoint AIWaypoint(string name, Vector3 pos, bool safe)
    {
        Waypoint waypoint = Obj(name, null, pos).AddComponent<Waypoint>();
        SetAIField(waypoint, "safePoint", safe);
        return waypoint;
    }

    /// <summary>Sets a private serialized field, as the editor's inspector would.</summary>
    static void SetAIField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
