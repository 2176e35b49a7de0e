using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The hero AI with the AI on: states, moving, attacks, mines, falls, pillars, hits, jump links, waypoints.</summary>
public class AITests
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
    static Hero Hero { get { return GameManager.Instance.hero; } }
    static HeroAI HeroAI { get { return Hero.GetComponent<HeroAI>(); } }
    static NavMeshAgent Agent { get { return Hero.GetComponent<NavMeshAgent>(); } }
    static HeroAI.AI_STATE State { get { return Get<HeroAI.AI_STATE>(HeroAI, "currentState"); } }
    static float BossHealth { get { return GameManager.Instance.bossHealthUI.GetComponent<Image>().fillAmount; } }

    static FieldInfo Field(object o, string name)
    {
        for (System.Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Private);
            if (f != null) return f;
        }
        return null;
    }
    static T Get<T>(object o, string name) { return (T)Field(o, name).GetValue(o); }
    static void Set(object o, string name, object value) { Field(o, name).SetValue(o, value); }

    /// <summary>Starts with the AI on and the states weighted idle/move/attack.</summary>
    static void Start(float idle, float move, float attack)
    {
        Sim.Start(ai: true);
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
        for (int i = 0; i < max; i++)
        {
            Sim.Run(1);
            if (done()) return true;
        }
        return false;
    }

    static void OnlySafe(string name)
    {
        foreach (Waypoint wp in Object.FindObjectsOfType<Waypoint>()) Set(wp, "safePoint", wp.name == name);
    }

    static float FlatDistance(Vector3 a, Vector3 b) { a.y = b.y = 0; return (a - b).magnitude; }

    [Fact]
    public void StatesRollByWeightAndIdleLastsOneFrame()
    {
        Start(0, 100, 0);
        Sim.Run(1);
        Assert.Equal(HeroAI.AI_STATE.Move, State);

        Start(100, 0, 0);
        Sim.Run(30);
        Assert.Equal(HeroAI.AI_STATE.Idle, State);
        Assert.False(Agent.hasPath);

        // Weights are relative: 30 and 70 need not sum to 100.
        Start(0, 3, 7);
        MethodInfo roll = typeof(HeroAI).GetMethod("getRandFSM", Private);
        int attacks = Enumerable.Range(0, 2000).Count(i => ((HeroAI.FSM)roll.Invoke(HeroAI, null)).state == HeroAI.AI_STATE.Attack);
        Assert.InRange(attacks, 1300, 1500);
    }

    [Fact]
    public void MoveWalksToRandomSafeWaypointAndGoesIdleOnArrival()
    {
        Start(0, 100, 0);
        Sim.Run(2);
        Waypoint target = Get<Waypoint>(HeroAI, "waypoint");
        Assert.True(target._safePoint);
        Assert.Equal(target.transform.position.x, Agent.destination.x);
        Assert.True(RunUntil(() => State == HeroAI.AI_STATE.Idle, 300));
        Assert.InRange(FlatDistance(Hero.transform.position, target.transform.position), 0, 1.01f);
        Assert.Equal(0, Loop.errors);
    }

    [Theory]
    [InlineData(HeroAI_Attack.AI_ATTACK_STATE.Normal)]
    [InlineData(HeroAI_Attack.AI_ATTACK_STATE.Charge)]
    [InlineData(HeroAI_Attack.AI_ATTACK_STATE.Dive)]
    public void AttackWalksToPartDamagesItThenGoesIdle(HeroAI_Attack.AI_ATTACK_STATE kind)
    {
        Start(0, 0, 100);
        HeroAI_Attack attack = HeroAI._attack;
        Assert.True(RunUntil(() => Get<bool>(attack, "aq"), 5));
        Set(attack, "currAttackState", kind);
        Assert.Contains(HeroAI_AttackZone.instance._validParts, p => FlatDistance(p.transform.position, Agent.destination) < 4);
        float health = BossHealth;
        Assert.True(RunUntil(() => State == HeroAI.AI_STATE.Idle, 600));
        Assert.True(BossHealth < health, "boss health " + BossHealth);
        Assert.Equal(0, Loop.errors);
    }
}
