/*
 * Plays the hero's AI through the simulation host one frame at a time, and reads and writes
 * private AI fields by reflection to set up situations and check the results. A test begins a
 * fresh run with Sim.Start, usually through the local Start helper, which swaps the state table
 * for chosen weights. RunUntil then waits a bounded number of frames for a condition, and OnlySafe
 * narrows the waypoints a move may choose so that it heads to a known place. Several tests also
 * check that Loop.errors is still zero at the end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The hero AI with the AI on: states, moving, attacks, mines, falls, pillars, hits, jump links, waypoints.</summary>
public class AITests
{
    /// <summary>
    /// Instance and NonPublic together reach the private fields the tests read and overwrite.
    /// Public fields and statics are not matched.
    /// </summary>
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
    static Hero Hero { get { return GameManager.Instance.hero; } }
    static HeroAI HeroAI { get { return Hero.GetComponent<HeroAI>(); } }
    static NavMeshAgent Agent { get { return Hero.GetComponent<NavMeshAgent>(); } }
    /// <summary>
    /// Reads the private currentState anew on each access, so conditions in RunUntil see every
    /// frame's value.
    /// </summary>
    static HeroAI.AI_STATE State { get { return Get<HeroAI.AI_STATE>(HeroAI, "currentState"); } }
    static float BossHealth { get { return GameManager.Instance.bossHealthUI.GetComponent<Image>().fillAmount; } }

    /// <summary>
    /// GetField with these flags does not find private fields declared on a base class, so the loop
    /// climbs BaseType until one matches. A name found on no type runs past object to null, and the
    /// next GetField then throws NullReferenceException.
    /// </summary>
    static FieldInfo Field(object o, string name)
    {
        System.Type t = o.GetType();
        while (t.GetField(name, Private) == null) t = t.BaseType;
        return t.GetField(name, Private);
    }
    /// <summary>
    /// The cast is unboxing or a reference cast. A T that does not match the field's type throws
    /// InvalidCastException.
    /// </summary>
    static T Get<T>(object o, string name) { return (T)Field(o, name).GetValue(o); }
    static void Set(object o, string name, object value) { Field(o, name).SetValue(o, value); }

    /// <summary>Starts with the AI on and the states weighted idle/move/attack.</summary>
    static void Start(float idle, float move, float attack)
    {
        Sim.Start(ai: true);
        // This runs after Sim.Start but before any frame, so the first roll already uses these
        // weights. The weights are relative, as the first test shows.
        Set(HeroAI, "fsmStateList", new List<HeroAI.FSM>
        {
            new HeroAI.FSM { state = HeroAI.AI_STATE.Idle, probability = idle },
            new HeroAI.FSM { state = HeroAI.AI_STATE.Move, probability = move },
            new HeroAI.FSM { state = HeroAI.AI_STATE.Attack, probability = attack },
        });
    }

    /// <summary>Runs frames until the condition holds (true) or max frames pass (false).</summary>
    static bool RunUntil(System.Func<bool> done, int max)
    {
        // The condition is checked only after each frame, so even one that already holds costs a
        // frame. A max of 0 returns false without running anything.
        for (int i = 0; i < max; i++)
        {
            Sim.Run(1);
            if (done()) return true;
        }
        return false;
    }

    static void OnlySafe(string name)
    {
        // Only the waypoint whose name matches exactly stays safe. A name that matches none leaves
        // no safe waypoint at all.
        foreach (Waypoint wp in Object.FindObjectsOfType<Waypoint>()) Set(wp, "safePoint", wp.name == name);
    }

    /// <summary>
    /// The vectors are copies, so zeroing y here leaves the caller's values alone and measures the
    /// distance on the ground plane.
    /// </summary>
    static float FlatDistance(Vector3 a, Vector3 b) { a.y = b.y = 0; return (a - b).magnitude; }

    [Fact]
    public void StatesRollByWeightAndIdleLastsOneFrame()
    {
        Start(0, 100, 0);
        Sim.Run(1);
        Assert.Equal(HeroAI.AI_STATE.Move, State);

        Start(100, 0, 0);
        // With Idle the only weight, every re-roll lands on Idle again. After 30 frames the state
        // is still Idle and the agent has no path.
        Sim.Run(30);
        Assert.Equal(HeroAI.AI_STATE.Idle, State);
        Assert.False(Agent.hasPath);

        // Weights are relative: 3 and 7 need not sum to 100.
        Start(0, 3, 7);
        MethodInfo roll = typeof(HeroAI).GetMethod("getRandFSM", Private);
        // Calls the private roll 2000 times directly. At a share of 7/10, about 1400 attacks are
        // expected, with a spread of sqrt(2000·0.7·0.3) ≈ 20.5, so the 1300..1500 window allows
        // about ±4.9 of those.
        int attacks = Enumerable.Range(0, 2000).Count(i => ((HeroAI.FSM)roll.Invoke(HeroAI, null)).state == HeroAI.AI_STATE.Attack);
        Assert.InRange(attacks, 1300, 1500);
    }

    [Fact]
    public void MoveWalksToRandomSafeWaypointAndGoesIdleOnArrival()
    {
        Start(0, 100, 0);
        Sim.Run(2);
        // After two frames the Move state has picked its target, which is read from the private
        // waypoint field.
        Waypoint target = Get<Waypoint>(HeroAI, "waypoint");
        Assert.True(target._safePoint);
        // Only x is compared, since the agent's destination may sit at a different height from the
        // waypoint's transform.
        Assert.Equal(target.transform.position.x, Agent.destination.x);
        Assert.True(RunUntil(() => State == HeroAI.AI_STATE.Idle, 300));
        // Arrival is judged on the ground plane, within just over one unit.
        Assert.InRange(FlatDistance(Hero.transform.position, target.transform.position), 0, 1.01f);
        Assert.Equal(0, Loop.errors);
    }

    [Theory]
    [InlineData(HeroAI_Attack.AI_ATTACK_STATE.Normal)]
    [InlineData(HeroAI_Attack.AI_ATTACK_STATE.Charge)]
    [InlineData(HeroAI_Attack.AI_ATTACK_STATE.Dive)]
    public void AttackWalksToPartDamagesItThenGoesIdle(HeroAI_Attack.AI_ATTACK_STATE kind)
    {
        StartAttack(kind);
        // The destination lands within 4 units, on the ground plane, of at least one part the
        // attack zone lists as valid.
        Assert.Contains(HeroAI_AttackZone.instance._validParts, p => FlatDistance(p.transform.position, Agent.destination) < 4);
        float health = BossHealth;
        Assert.True(RunUntil(() => State == HeroAI.AI_STATE.Idle, 600));
        Sim.Run(5); // the swing's trigger meets the part on the next frames
        Assert.True(BossHealth < health, "boss health " + BossHealth);
        Assert.Equal(0, Loop.errors);
    }

    /// <summary>The attack kind is rolled with the part: starts with the first seed that rolls this kind.</summary>
    static HeroAI_Attack StartAttack(HeroAI_Attack.AI_ATTACK_STATE kind)
    {
        HeroAI_Attack attack = null;
        // Tries seeds 1, 2, 3 and so on with no upper bound, restarting the game for each, until
        // the rolled attack kind matches.
        for (int seed = 1; attack == null || attack._currAttackState != kind; seed++)
        {
            Start(0, 0, 100);
            // The seed is set after Start, so it governs the rolls made in the frames that follow.
            Random.InitState(seed);
            attack = HeroAI._attack;
            // Each seed must yield a target within 5 frames, or the test fails at this point.
            Assert.True(RunUntil(() => Get<bool>(attack, "hasTarget"), 5));
        }
        return attack;
    }

    [Fact]
    public void AKnockbackOrTheEndOfAFallDropsTheAttackUnderWay()
    {
        HeroAI_Attack attack = StartAttack(HeroAI_Attack.AI_ATTACK_STATE.Normal);
        Hero.Knockback(new Vector3(0, 8, -4));
        Assert.True(RunUntil(() => !Get<bool>(HeroAI, "isKnockBack"), 200));
        // Once the knockback has ended, the attack that was under way has no target anymore.
        Assert.False(Get<bool>(attack, "hasTarget"));

        // Before the fall is faked, the AI must first pick a new target.
        Assert.True(RunUntil(() => Get<bool>(attack, "hasTarget"), 5));
        // Fakes a fall: the private flag is set, the agent is switched off, and the hero is lifted
        // 2 units so that it drops back onto the ground.
        Set(HeroAI, "isFalling", true);
        Agent.enabled = false;
        Hero.transform.position += Vector3.up * 2;
        Assert.True(RunUntil(() => !Get<bool>(HeroAI, "isFalling"), 60));
        Assert.False(Get<bool>(attack, "hasTarget"));
    }

    [Fact]
    public void ADiveAttackThatLandsOnTheBossPlaysOnFromThere()
    {
        HeroAI_Attack attack = StartAttack(HeroAI_Attack.AI_ATTACK_STATE.Dive);
        // Jumped at the body, landed on top of it without a dive.
        Set(attack, "hasAttack", true);
        Agent.enabled = false;
        // This spot is on top of the boss's body, the same one the grab test drops the hero onto.
        Hero.transform.position = new Vector3(0, 7.1f, 16);
        // The dive ends without a dive. The target is dropped, the agent is back on and the AI is
        // Idle.
        Assert.True(RunUntil(() => !Get<bool>(attack, "hasTarget"), 60));
        Assert.True(Agent.enabled);
        Assert.Equal(HeroAI.AI_STATE.Idle, State);
    }

    [Fact]
    public void TheAIJumpsTheOffMeshLinkOntoTheRaisedPlatformAndLeavesIt()
    {
        Start(0, 100, 0);
        OnlySafe("WaypointHighPlatform");
        Assert.True(RunUntil(() => Agent.isOnOffMeshLink, 300));
        // The link is taken as a real jump, seen through the hero's Jumping state within 2 frames.
        Assert.True(RunUntil(() => Hero.currentState == Hero.E_State.Jumping, 2));
        // Knocked back mid-jump, the AI jumps the link again instead of being put across it.
        Hero.Knockback(new Vector3(6, 8, 0));
        Assert.True(RunUntil(() => !Get<bool>(HeroAI, "isKnockBack"), 200));
        Assert.True(RunUntil(() => Agent.isOnOffMeshLink, 300));
        Assert.True(RunUntil(() => Hero.currentState == Hero.E_State.Jumping, 2));
        Assert.True(RunUntil(() => State == HeroAI.AI_STATE.Idle, 300));
        Assert.False(Agent.isOnOffMeshLink);
        // Standing on the raised platform, about 4 high, and no longer on the link.
        Assert.InRange(Hero.transform.position.y, 3.95f, 4.05f);
        // The waypoint's platform is the very component on AIHighPlatform.
        Assert.Same(GameObject.Find("AIHighPlatform").GetComponent<Platform>(), GameObject.Find("WaypointHighPlatform").GetComponent<Waypoint>()._platform);

        OnlySafe("WaypointRight");
        // Changing the safe waypoint makes the AI move again within 2 frames. It then comes down
        // to ground height, about 1.
        Assert.True(RunUntil(() => State == HeroAI.AI_STATE.Move, 2));
        Assert.True(RunUntil(() => State == HeroAI.AI_STATE.Idle, 400));
        Assert.InRange(Hero.transform.position.y, 0.95f, 1.05f);
        Assert.Equal(0, Loop.errors);
    }

    [Fact]
    public void MinesDropOnTheRandomTimerEvenWhileIdle()
    {
        Start(100, 0, 0);
        Sim.Run(45);
        Assert.Empty(Object.FindObjectsOfType<Hero_MineInstance>()); // the interval is 1 to 5 s
        // The first mine appears on the timer even though the state is only ever Idle, and the
        // mine ability goes on cooldown.
        Assert.True(RunUntil(() => Object.FindObjectsOfType<Hero_MineInstance>().Length == 1, 210));
        Assert.True(Hero.mine.isOnCooldown);
        Assert.True(RunUntil(() => Object.FindObjectsOfType<Hero_MineInstance>().Length == 2, 400));
    }

    [Fact]
    public void BrokenPlatformUnderTheHeroMakesItFallAndTheGroundGivesControlBack()
    {
        Start(0, 100, 0);
        OnlySafe("WaypointLowPlatform");
        Assert.True(RunUntil(() => State == HeroAI.AI_STATE.Idle, 300));
        // A few extra frames of standing still before the platform under the hero breaks.
        Sim.Run(3);
        GameObject.Find("AILowPlatform").GetComponent<Fracture>().FractureSequence();
        Sim.Run(1);
        // One frame after the break, the AI counts as falling and has handed the hero off the
        // agent.
        Assert.True(Get<bool>(HeroAI, "isFalling"));
        Assert.False(Agent.enabled);
        Sim.Run(100);
        Assert.True(Get<bool>(HeroAI, "isFalling")); // on the pieces
        Assert.True(RunUntil(() => !Get<bool>(HeroAI, "isFalling"), 200)); // they glide back: on the ground
        Assert.True(Agent.enabled);
        Assert.InRange(Hero.transform.position.y, 0.95f, 1.05f);

        // A whole platform ends a fall too.
        Set(HeroAI, "isFalling", true);
        Agent.enabled = false;
        // Dropped from height 5 above a platform, the hero settles between 4.2 and 4.3, and the
        // fall ends there.
        Hero.transform.position = new Vector3(8, 5, 4);
        Assert.True(RunUntil(() => !Get<bool>(HeroAI, "isFalling"), 60));
        Assert.InRange(Hero.transform.position.y, 4.2f, 4.3f);
    }

    [Fact]
    public void PassingThePillarSwitchesItsObstacleOffAndBackOn()
    {
        Start(0, 100, 0);
        OnlySafe("WaypointBack");
        NavMeshObstacle obstacle = Object.FindObjectOfType<Pillar>()._obstacle;
        Assert.True(obstacle.enabled);
        // Within 10 frames of setting off, the pillar's obstacle is switched off so that the hero
        // can pass.
        Assert.True(RunUntil(() => !obstacle.enabled, 10));
        Assert.InRange(Hero.transform.position.z, -11.5f, 1.5f); // inside the 6.5 square round the pillar
        // After passing south of the square, the obstacle is back on and the AI has let go of the
        // pillar.
        Assert.True(RunUntil(() => obstacle.enabled, 200));
        Assert.True(Hero.transform.position.z < -11.5f);
        Assert.Null(Get<Pillar>(HeroAI, "currPillar"));
    }

    [Fact]
    public void KnockedBackOrGrabbedTheAIWaitsUntilTheHeroStandsOnSomethingNotTheBoss()
    {
        Start(0, 100, 0);
        Sim.Run(5);
        Hero.Knockback(new Vector3(0, 8, -4));
        Sim.Run(2);
        // Two frames in, the AI has noticed the knockback.
        Assert.True(Get<bool>(HeroAI, "isKnockBack"));
        Assert.True(RunUntil(() => !Get<bool>(HeroAI, "isKnockBack"), 200));
        Assert.Equal(Hero.E_State.Grounded, Hero.currentState);
        // After the knockback ends on the ground, the AI has not yet found a new point to go to.
        Assert.False(Get<bool>(HeroAI, "foundNewPoint"));

        // Grabbed and dropped onto the boss's body: still waiting until it is off the boss.
        Grabbable grabbable = Hero.GetComponent<Grabbable>();
        Transform body = GameObject.Find("BossBody").transform;
        grabbable.GetGrabbed(body);
        Sim.Run(2);
        Assert.True(Get<bool>(HeroAI, "isGrabbed"));
        grabbable.Release(body, Vector3.zero);
        // Set down on the boss's body, the hero is still treated as grabbed for 20 frames. Back on
        // the ground at height 1.1, it is released within 3 frames.
        Hero.transform.position = new Vector3(0, 7.1f, 16);
        Sim.Run(20);
        Assert.True(Get<bool>(HeroAI, "isGrabbed"));
        Hero.transform.position = new Vector3(0, 1.1f, 0);
        Sim.Run(3);
        Assert.False(Get<bool>(HeroAI, "isGrabbed"));
        Assert.Equal(0, Loop.errors);
    }

    [Fact]
    public void JumpPointGeneratorLaysStartLinksRoundItsPlatformAndEndLinksWhereRaysHit()
    {
        Sim.Start(ai: true);
        Sim.Run(1);
        JumpPoint_Generator generator = Object.FindObjectOfType<JumpPoint_Generator>();
        List<GameObject> starts = generator.getStartLink();
        // One start link per point on each of the platform's four sides.
        Assert.Equal(4 * JumpLinkManager.instance._pointsPerAxis, starts.Count);
        // Rays 2 to 5 ahead find the ground on three sides; off the west edge they find nothing.
        Assert.All(starts, s => Assert.Equal(s.transform.position.x < -28 ? 0 : 4, s.transform.childCount));
        List<GameObject> endLinks = generator.getEndLink();
        // Every end link is where a ray hit the ground, so each sits at height 0 to three
        // decimals.
        Assert.Equal(36, endLinks.Count);
        Assert.All(endLinks, e => Assert.Equal(0f, e.transform.position.y, 3));
        // Asked with an end link, getStartLink returns the start that owns it. A start link itself
        // is not an end link, so it gives null.
        Assert.Same(starts[0], generator.getStartLink(starts[0].transform.GetChild(0).gameObject));
        Assert.Null(generator.getStartLink(starts[0]));

        // On a platform turned 45 degrees, start points face straight out and end points stay where the rays hit.
        GameObject turned = new GameObject("TurnedPlatform");
        turned.transform.position = new Vector3(20, 1.5f, 25);
        turned.transform.localScale = new Vector3(6, 3, 6);
        turned.transform.rotation = Quaternion.Euler(0, 45, 0);
        generator = turned.AddComponent<JumpPoint_Generator>();
        // The component is added at run time, so its private scale is set by hand before the next
        // frame lays the links.
        Set(generator, "scale", turned.transform.localScale);
        Sim.Run(1);
        Assert.NotEmpty(generator.getEndLink());
        foreach (GameObject start in generator.getStartLink())
        {
            Vector3 outward = start.transform.position - turned.transform.position;
            outward.y = 0;
            // A dot product above 0.999 means within about 2.6 degrees of straight outward from
            // the turned platform's centre.
            Assert.True(Vector3.Dot(outward.normalized, start.transform.forward) > 0.999f, start.transform.forward + " at " + start.transform.position);
            foreach (Transform end in start.transform)
            {
                Vector3 probe = end.position - start.transform.position;
                probe.y = 0;
                // Each end link lies along its start's forward direction, which is where its ray
                // went.
                Assert.True(Vector3.Dot(probe.normalized, start.transform.forward) > 0.999f, end.position + " off " + start.transform.position);
            }
        }
    }

    [Fact]
    public void WaypointsMarkThemselvesInAirOrTakeThePlatformBelow()
    {
        Sim.Start(ai: true);
        Sim.Run(1);
        Waypoint low = GameObject.Find("WaypointLowPlatform").GetComponent<Waypoint>();
        Assert.Same(GameObject.Find("AILowPlatform").GetComponent<Platform>(), low._platform);
        Assert.Same(GameObject.Find("Platform").GetComponent<Platform>(), GameObject.Find("WaypointRaisedPlatform").GetComponent<Waypoint>()._platform);
        Waypoint air = GameObject.Find("WaypointAir").GetComponent<Waypoint>();
        // A waypoint with nothing below it is marked in the air and has no platform. One on the
        // bare ground is not in the air, yet has no platform either.
        Assert.True(air._inAir);
        Assert.Null(air._platform);
        Waypoint ground = GameObject.Find("WaypointRight").GetComponent<Waypoint>();
        Assert.False(ground._inAir);
        Assert.Null(ground._platform);
    }

    [Fact]
    public void WithTheAIOffTheKeyboardDrivesTheHeroDespiteTheAgent()
    {
        // No ai argument, so the AI is off.
        Sim.Start();
        Sim.Run(2, "Space");
        Sim.Run(300);
        // After Space and 300 idle frames, the hero is still at its start, the agent has no path
        // and no mine has dropped. W then moves it more than 2 units along z.
        Assert.Equal(new Vector3(0, 1, 0), Hero.transform.position);
        Assert.False(Agent.hasPath);
        Assert.Empty(Object.FindObjectsOfType<Hero_MineInstance>());
        Sim.Run(20, "W");
        Assert.True(Hero.transform.position.z > 2);
    }
}
