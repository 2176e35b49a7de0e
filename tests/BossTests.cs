/*
 * Plays the boss's side in VR through the simulation host, sending device poses, trigger values
 * and menu presses as input strings. It then checks the hero, the boss's hands and bones, and the
 * health bars. Each test enters gameplay with StartInGameplay. Pose builds the device strings, and
 * Swing moves a hand in equal steps between two rig-local points so that the hand's speed is
 * known. Boss health is read back from the health bar's fill.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The boss in VR, driven by the devices of the input script. Poses are in the rig's frame: rig-local (x, y, z)
/// is world (-x, y, 16 - z), so the hero's start (0, 1, 0) is local (0, 1, 16).
/// </summary>
public class BossTests
{
    static GameManager GM { get { return GameManager.Instance; } }
    static Hero HeroNow { get { return GM.hero; } }
    static BossHand Left { get { return GameObject.Find("BossHandLeft").GetComponent<BossHand>(); } }
    /// <summary>
    /// The bar's fill fraction times the total maximum gives absolute health. For example, a fill
    /// of 0.5 of 1000 gives 500.
    /// </summary>
    static float BossHealth { get { return GM.bossHealthUI.GetComponent<Image>().fillAmount * BossManager.Instance.totalMaxHealth; } }
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual); }
    static string Pose(int device, float x, float y, float z)
    {
        // The invariant culture keeps the decimal point, so 1.5 is written as 1.5 and not as 1,5
        // under cultures that use a comma.
        return string.Format(CultureInfo.InvariantCulture, "vr{0}:pos={1},{2},{3}", device, x, y, z);
    }

    static void StartInGameplay()
    {
        Sim.Start();
        // One frame of Space to enter gameplay, then one plain frame so that the new state has run
        // once.
        Sim.Run(1, "Space");
        Sim.Run(1);
    }

    /// <summary>Puts the hand at the start, waits until its velocity window is empty, then moves it step by step.</summary>
    static void Swing(int device, Vector3 from, Vector3 to, float perFrame, int wait = 60, params string[] extra)
    {
        // The hand sits at the start for wait frames (60 by default) before moving.
        Sim.Run(wait, Pose(device, from.x, from.y, from.z));
        // steps = ceil(distance / perFrame). For example, (-4,1,16) to (4,1,16) at 0.25 is 8 /
        // 0.25 = 32 steps.
        int steps = Mathf.CeilToInt(Vector3.Distance(from, to) / perFrame);
        for (int i = 1; i <= steps; i++)
        {
            // Interpolating by i / steps makes the last step land exactly on 'to', with no step
            // longer than perFrame.
            Vector3 p = Vector3.Lerp(from, to, (float)i / steps);
            // The extra inputs are sent on every step, so a trigger can be held throughout the
            // swing.
            Sim.Run(1, extra.Concat(new[] { Pose(device, p.x, p.y, p.z) }).ToArray());
        }
    }

    [Fact]
    public void HandsFollowControllersAndBodyFollowsHead()
    {
        StartInGameplay();
        // Head (1,9,1) is world (-1,9,15), left hand (-3,4,3) is world (3,4,13), and right hand
        // (3,5,3) is world (-3,5,13).
        Sim.Run(3, Pose(0, 1, 9, 1), Pose(1, -3, 4, 3), Pose(2, 3, 5, 3));
        BossBoneManager bones = Object.FindObjectOfType<BossBoneManager>();
        Near(new Vector3(3, 4, 13), Left.transform.position);
        Near(new Vector3(-3, 5, 13), bones.right.position);
        Near(bones.headCamera.position, bones.head.position);
        // The root takes the head's x and z at height 1.
        Near(new Vector3(-1, 1, 15), bones.rootBone.position);
        // The sphere sits between the hands, its z clamped to 0; the spine turns in quarters toward it.
        Near(new Vector3(0, 4.5f, 0), bones.rotationSphere.position);
        float turn = Quaternion.Angle(bones.pelvis.rotation, bones.chest.rotation);
        Assert.True(turn > 0.1f);
        // The lowest spine bone takes a quarter of the pelvis-to-chest turn, to one decimal.
        Assert.Equal(turn / 4, Quaternion.Angle(bones.pelvis.rotation, bones.lowAbs.rotation), 1);
    }

    [Fact]
    public void FastSwingThroughHeroDamagesBySpeedKnocksBackAndRumblesOncePerCooldown()
    {
        StartInGameplay();
        // Local x -4 to 4 at z 16 is world x 4 to -4 at z 0, straight through the hero at the
        // origin.
        Swing(1, new Vector3(-4, 1, 16), new Vector3(4, 1, 16), 0.25f);
        // 12.5 units a second of the 25 that deal the full 60.
        Assert.Equal(70, HeroNow.currentHealth, 3);
        Assert.True(Sim.Printed("handSwingHit(Clone) play"));
        Assert.Equal(1, GameObject.Find("Controller (left)").GetComponent<VRTK.VRTK_ControllerActions>().pulseCount);
        // The knockback points the way the hand went, toward world -x.
        Assert.True(HeroNow.GetComponent<Rigidbody>().velocity.x < -3);
        // Knocked out of standing on the ground, the hero plays the ground knockback.
        Assert.True(HeroNow.transform.FindChild("HeroModel/HeroModel").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hero_knockBack"));
        float health = HeroNow.currentHealth;
        // Swung straight back through the hero, the swipe is still on cooldown.
        Swing(1, new Vector3(4, 1, 16), new Vector3(-4, 1, 16), 0.25f, 1);
        Assert.Equal(health, HeroNow.currentHealth);
    }

    [Fact]
    public void SwipeDamageCapsAtMaxDamage()
    {
        StartInGameplay();
        // At four times the speed, the damage would pass the cap, so the hero loses exactly
        // maxDamage.
        Swing(1, new Vector3(-4, 1, 16), new Vector3(4, 1, 16), 1f);
        Assert.Equal(100 - Left.swipe.maxDamage, HeroNow.currentHealth, 3);
    }

    [Fact]
    public void SlowTouchDoesNothing()
    {
        StartInGameplay();
        // World z 2.5 to 0.5, toward the hero at 0.05 a step, which is too slow to count as a
        // swipe.
        Swing(1, new Vector3(0, 1, 13.5f), new Vector3(0, 1, 15.5f), 0.05f);
        Assert.Equal(100, HeroNow.currentHealth);
        Assert.Equal(Hero.E_State.Grounded, HeroNow.currentState);
    }

    [Fact]
    public void SwingThroughObstacleFracturesIt()
    {
        StartInGameplay();
        Fracture obstacle = GameObject.Find("Obstacle").GetComponent<Fracture>();
        // The right hand sweeps world x -4 to -12 at z 4, through the obstacle.
        Swing(2, new Vector3(4, 1.5f, 12), new Vector3(12, 1.5f, 12), 0.4f);
        Assert.True(obstacle.broken);
        Assert.True(Sim.Printed("haptic: Controller (right)"));
    }

    [Fact]
    public void TriggerGrabsHeroInGrabColliderAndLettingGoThrowsIt()
    {
        StartInGameplay();
        // Trigger held with nothing in reach, and let go with nothing held: nothing happens.
        Sim.Run(5, "vr1:trigger=1");
        Sim.Run(1, "vr1:trigger=0");
        // No throw happened, so the swipe was never switched off.
        Assert.True(Left.swipe.active);

        // The hand stops at world z 0.55, with the hero inside its grab collider.
        Swing(1, new Vector3(0, 1, 13.5f), new Vector3(0, 1, 15.45f), 0.05f);
        Sim.Run(2, "vr1:trigger=1");
        Assert.Equal(Hero.E_State.Grabbed, HeroNow.currentState);
        Assert.True(Left.GetComponentInChildren<Animator>().GetBool("Grab"));
        // The hand rises 3 units with the trigger held, and the hero stays on the grab collider.
        Swing(1, new Vector3(0, 1, 15.45f), new Vector3(0, 4, 15.45f), 0.3f, 1, "vr1:trigger=1");
        Near(Left.GetComponentInChildren<GrabCollider>().transform.position, HeroNow.transform.position);

        Sim.Run(1, "vr1:trigger=0");
        Assert.Equal(Hero.E_State.Falling, HeroNow.currentState);
        // Letting go throws the hero upward, faster than 5.
        Assert.True(HeroNow.GetComponent<Rigidbody>().velocity.y > 5);
        Assert.False(Left.GetComponentInChildren<Animator>().GetBool("Grab"));
        // The swipe is off for a moment after the throw.
        Assert.False(Left.swipe.active);
        Sim.Run(30);
        Assert.True(Left.swipe.active);
    }

    [Fact]
    public void AHandLetsGoOnlyOfTheHeroItHolds()
    {
        StartInGameplay();
        // Rig-local (0,1.2,15.6) is world (0,1.2,0.4), just beside the hero.
        Vector3 hero = new Vector3(0, 1.2f, 15.6f);
        Swing(1, new Vector3(-4, 4, 2), hero, 0.075f);
        Sim.Run(5, "vr1:trigger=0.9");
        // The right hand takes the hero over; the left then lets go of nothing.
        Swing(2, new Vector3(4, 4, 2), hero, 0.075f);
        Sim.Run(5, "vr2:trigger=0.9");
        // The left trigger is released while the right hand holds the hero. The hero stays
        // grabbed, and only the left hand's Grab flag clears.
        Sim.Run(30, "vr1:trigger=0");
        Assert.Equal(Hero.E_State.Grabbed, HeroNow.currentState);
        Assert.False(Left.GetComponentInChildren<Animator>().GetBool("Grab"));
        Sim.Run(1, "vr2:trigger=0");
        Assert.Equal(Hero.E_State.Falling, HeroNow.currentState);
    }

    [Fact]
    public void MenuButtonSetsOffShieldBurstOncePerCooldown()
    {
        StartInGameplay();
        // The hero is placed at world z 11, close to the boss.
        HeroNow.transform.position = new Vector3(0, 1, 11);
        Sim.Run(1, "vr2:menu");
        GameObject ball = BossManager.Instance.shieldBurst.spellBall.gameObject;
        Assert.True(ball.activeSelf);
        // The spell ball starts at the boss body and is gone again 60 frames later.
        Near(GameObject.Find("BossBody").transform.position, ball.transform.position);
        Sim.Run(60);
        Assert.False(ball.activeSelf);
        // The burst pushes the hero away along -z, or has already moved it.
        Assert.True(HeroNow.GetComponent<Rigidbody>().velocity.z < 0 || HeroNow.transform.position.z < 11);
        // The other hand's menu press falls within the shared cooldown, so no ball appears.
        Sim.Run(1, "vr1:menu");
        Assert.False(ball.activeSelf);
    }

    [Fact]
    public void HeroHitsLowerBossHealthByPartResistanceAndFlash()
    {
        StartInGameplay();
        BossCore core = Object.FindObjectOfType<BossCore>();
        BossBody body = Object.FindObjectOfType<BossBody>();
        // One quick swing on the core (resistance 0.5), the body (0.2, infinite) and a hand's fingers (0.25).
        float before = BossHealth;
        HeroNow.transform.position = new Vector3(0, 1, 11.2f);
        Sim.Run(1, "J"); Sim.Run(60);
        float onCore = before - BossHealth;
        // The core's own health drops by the same amount as the bar.
        Assert.Equal(100 - onCore, core.currentHealth, 3);

        before = BossHealth;
        HeroNow.transform.position = new Vector3(2.6f, 1, 12.8f);
        Sim.Run(1, "J"); Sim.Run(3);
        Assert.NotEqual(Color.white, body.GetComponent<MeshRenderer>().material.GetColor("_EmissionColor"));
        Sim.Run(57);
        // Damage scales with 1 - resistance: the body's 0.8 over the core's 0.5 is 1.6. The body's
        // health does not fall.
        Assert.Equal(1.6f, (before - BossHealth) / onCore, 3);
        Assert.Equal(body.maxHealth, body.currentHealth);

        // The left hand rests at local (0,1,13), which is world (0,1,3), in front of the hero at
        // the origin.
        Sim.Run(60, Pose(1, 0, 1, 13));
        before = BossHealth;
        HeroNow.transform.position = new Vector3(0, 1, 0);
        Sim.Run(1, "J"); Sim.Run(3);
        // Fingers: 0.75 / 0.5 = 1.5 times the core's share. The hand's 200 health drops by that
        // damage.
        Assert.Equal(1.5f, (before - BossHealth) / onCore, 3);
        Assert.Equal(200 - (before - BossHealth), Left.currentHealth, 3);
        // The pop-up shows the hit before resistance, twice the core's share after its 0.5, to one
        // decimal.
        Assert.True(Sim.Printed("DamagePopUp(Clone) shows " + (onCore * 2).ToString("0.#", CultureInfo.InvariantCulture)));
        Assert.NotEqual(Color.white, Left.GetComponent<MeshRenderer>().material.GetColor("_EmissionColor"));

        // The core's break costs coreBreakDamage on top of the hit.
        core.currentHealth = 1;
        before = BossHealth;
        HeroNow.transform.position = new Vector3(0, 1, 11.2f);
        Sim.Run(60); Sim.Run(1, "J"); Sim.Run(60);
        // A core at 1 health loses that 1 plus coreBreakDamage on the bar.
        Assert.Equal(1 + BossManager.Instance.coreBreakDamage, before - BossHealth, 3);
    }

    [Fact]
    public void BossAtZeroDiesAndHeroWins()
    {
        StartInGameplay();
        // Leaves exactly 1 health, so the next hit on the body ends the fight.
        BossManager.Instance.TakeDamage(BossManager.Instance.totalMaxHealth - 1);
        HeroNow.transform.position = new Vector3(2.6f, 1, 12.8f);
        Sim.Run(1, "J"); Sim.Run(20);
        Assert.Equal(0, BossHealth);
        Assert.True(Sim.Printed("Boss dies, hero wins."));
        Assert.IsType<GameOverMenu>(GM.activeMenu);
    }

    [Fact]
    public void TestScriptsPulseDevice0PrintTriggerDeltaAndScanHero()
    {
        StartInGameplay();
        Sim.Run(2, "R");
        // R for two frames gives one pulse per frame on device 0, at the stub's default 500 µs.
        Assert.Equal(2, Loop.lines.Count(l => l == "haptic: device 0 pulse 500 us"));

        GameObject.Find("BossHandRight").GetComponent<TemplateScript>().enabled = true;
        Loop.lines.Clear();
        Sim.Run(2);
        // The template script prints the device's hairTriggerDelta, 0.1 by default, on each of the
        // two frames.
        Assert.Equal(2, Loop.lines.Count(l => l == "0.1"));

        // C grabs the hero only within 10 of the scanner, onto it; V lets go of nothing.
        Sim.Run(1, "C"); Sim.Run(1);
        Assert.NotEqual(Hero.E_State.Grabbed, HeroNow.currentState);
        // Moves the hero within reach of the scanner so that the next C grabs it.
        HeroNow.transform.position = new Vector3(-14, 1, -10);
        Sim.Run(1, "C"); Sim.Run(1, "V"); Sim.Run(1);
        Assert.Equal(Hero.E_State.Grabbed, HeroNow.currentState);
        Near(GameObject.Find("ScannerTest").transform.position, HeroNow.transform.position);
    }

    [Fact]
    public void RefreshEndsSwipeCooldownAndEmptiesGrabColliders()
    {
        StartInGameplay();
        Swing(1, new Vector3(0, 1, 13.5f), new Vector3(0, 1, 15.45f), 0.05f);
        // A grabbable is in the collider and the swipe is cooling down. The refresh event clears
        // both.
        Left.swipe.StartCooldown();
        Assert.NotEmpty(Left.GetComponentInChildren<GrabCollider>().hitGrabbables);
        EventManager.Instance.TriggerRefreshScene();
        Assert.False(Left.swipe.isOnCooldown);
        Assert.Empty(Left.GetComponentInChildren<GrabCollider>().hitGrabbables);
    }
}
