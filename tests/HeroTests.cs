/*
 * The full scene is started and the main menu confirmed with Space. Keyboard, pad and VR tokens
 * then move the hero, and the cases check its position, state, health, ability meters and effects,
 * as well as boss and hand health. Place teleports the hero with zero velocity and a chosen state,
 * then lets three frames pass, so each scenario starts from a known spot. Hand turns a world point
 * into a token for the VR left hand; this moves a boss hand to be hit, to swipe or to grab.
 * Sim.Printed reads log lines showing which effects fired.
 */
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using S = Hero.E_State;

/// <summary>The hero's jobs through the example's scene and keys, then the rules they rest on.</summary>
public class HeroTests
{
    static GameManager GM { get { return GameManager.Instance; } }
    static Hero H { get { return GM.hero; } }
    static Vector3 P { get { return H.transform.position; } }
    static Vector3 Respawn { get { return GameObject.FindGameObjectWithTag("Respawn").transform.position; } }
    static float BossHealth { get { return GM.bossHealthUI.healthBar.fillAmount; } }
    /// <summary>
    /// Looked up by name on each read, so it gives the hand's current health.
    /// </summary>
    static BossHand LeftHand { get { return GameObject.Find("BossHandLeft").GetComponent<BossHand>(); } }
    /// <summary>
    /// Tolerance 0.1, looser than the component helpers, since the hero moves by its Rigidbody.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.1f, expected + " vs " + actual); }

    /// <summary>
    /// Space held for two frames confirms the main menu; five empty frames let play settle.
    /// </summary>
    static void Play() { Sim.Start(); Sim.Run(2, "Space"); Sim.Run(5); }

    static void Place(Vector3 position, S state = S.Grounded)
    {
        H.transform.position = position;
        // Velocity is cleared so speed from before the move does not carry over; the state is set
        // directly, skipping any transition into it.
        H.rb.velocity = Vector3.zero;
        H.currentState = state;
        Sim.Run(3);
    }

    // Device 1 (the left hand) at a world point: the rig at z 16 is turned to face the hero.
    static string Hand(float x, float y, float z) { return string.Format(CultureInfo.InvariantCulture, "vr1:pos={0},{1},{2}", -x, y, 16 - z); }

    /// <summary>
    /// W for 20 frames walks 4 units along +z, and D for 10 frames walks 2 along +x: 0.2 a frame.
    /// With invertedXAxis set, D walks back to x 0. Fifty LeftArrow frames turn the camera 90°,
    /// after which W moves 2 along +x.
    /// </summary>
    [Fact]
    public void WasdMovesRelativeToCameraAndInvertedXSwapsAD()
    {
        Play();
        Sim.Run(20, "W");
        Sim.Run(10, "D");
        Near(new Vector3(2, 1, 4), P);
        // The field is private, so reflection sets it on the live InputManager.
        typeof(InputManager).GetField("invertedXAxis", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(InputManager.Instance, true);
        Sim.Run(10, "D");
        Assert.Equal(0f, P.x, 1);
        // The camera turned a quarter left: W now walks along +x.
        Sim.Run(50, "LeftArrow");
        Sim.Run(10, "W");
        Near(new Vector3(2, 1, 4), P);
    }

    /// <summary>
    /// Two presses 15 frames apart leave an upward speed of 15. A third press 15 frames later adds
    /// nothing: the speed keeps falling and no jumps remain. After landing the count is back at 2,
    /// and holding Space peaks higher than a tap.
    /// </summary>
    [Fact]
    public void SpaceJumpsTwiceNotThreeTimesAndHoldingRisesHigher()
    {
        Play();
        JumpTwice();
        Assert.Equal(15f, H.rb.velocity.y, 1);
        Sim.Run(15);
        float vy = H.rb.velocity.y;
        Sim.Run(1, "Space");
        Assert.True(H.rb.velocity.y < vy && H.jump.remainingAmount == 0);
        Sim.Run(300);
        Assert.Equal(S.Grounded, H.currentState);
        Assert.Equal(2, H.jump.remainingAmount);
        Assert.True(Peak("Space") > Peak());
    }

    /// <summary>
    /// The 15 frames between presses release Space, so the second press counts as a new press in
    /// the air.
    /// </summary>
    static void JumpTwice() { Sim.Run(1, "Space"); Sim.Run(15); Sim.Run(1, "Space"); }

    static float Peak(params string[] tokens)
    {
        Sim.Run(1, "Space");
        float peak = 0;
        // The peak is updated after each of 100 frames with the tokens held; the 200 frames after
        // let the hero land before the next measurement.
        for (int i = 0; i < 100; i++, peak = Mathf.Max(peak, P.y)) Sim.Run(1, tokens);
        Sim.Run(200);
        return peak;
    }

    /// <summary>
    /// Three J presses 17 frames apart keep both attack instances busy. Near the boss, a 10-frame
    /// hold gives a plain hit. A 60-frame hold fills the charge, shows the charged trail and deals
    /// a charged blast.
    /// </summary>
    [Fact]
    public void JChargesAndSwingsDamagingBossPartAndHand()
    {
        Play();
        // Three swings inside one's time: with both instances busy the template is copied.
        for (int i = 0; i < 3; i++) { Sim.Run(1, "J"); Sim.Run(16); }
        Assert.NotNull(GameObject.Find("AttackInstance(Clone)").GetComponent<Hero_AttackInstance>());
        Place(new Vector3(0, 1, 12));
        float health = BossHealth;
        Sim.Run(10, "J");
        Sim.Run(30);
        Assert.True(BossHealth < health && Sim.Printed("attackHit") && !Sim.Printed("chargeBlast"));
        // The hit effect faces from the hit toward a point 3 above the hero.
        Transform hit = null;
        // The last active copy under the attackHit pool is taken as the one just played.
        foreach (Transform copy in EffectPoolManager.Instance.heroEffects.attackHit.transform) if (copy.gameObject.activeSelf) hit = copy;
        Assert.True(Vector3.Dot((P + Vector3.up * 3 - hit.position).normalized, hit.forward) > 0.999f, hit.forward.ToString());

        health = BossHealth;
        Sim.Run(60, "J");
        Assert.True(H.attack.isChargeFull() && Sim.Printed("chargeFullFlash"));
        Sim.Run(2);
        Assert.Contains(H.GetComponentsInChildren<Hero_AttackInstance>(), i => i.chargedTrail.activeSelf && !i.normalTrail.activeSelf);
        Sim.Run(30);
        Assert.True(health - BossHealth > 0.01f && Sim.Printed("chargeBlast"));

        // A hand brought in front of the hero takes the swing.
        Place(new Vector3(0, 1, 4));
        // The hand is held at (0, 1.5, 6.5), 2.5 ahead of the hero, before, during and after the
        // swing, so it is in place when the swing lands.
        Sim.Run(30, Hand(0, 1.5f, 6.5f));
        Sim.Run(10, "J", Hand(0, 1.5f, 6.5f));
        Sim.Run(30, Hand(0, 1.5f, 6.5f));
        Assert.True(LeftHand.currentHealth < LeftHand.maxHealth);
    }

    /// <summary>
    /// Three frames of W set the facing, and K moves the hero range units along z in one frame,
    /// within 0.5. From (-8, 1, -5) the scene's obstacle cuts the blink to z -2.5..2.5, and the
    /// added wall at z -1 cuts it to -4.5..-1.5. A hand at z 4 is damaged while the hero still
    /// passes z 8.
    /// </summary>
    [Fact]
    public void KBlinksRangeAheadShortenedWhenBlockedAndDamagesOnTheWay()
    {
        Play();
        Sim.Run(3, "W");
        float z = P.z;
        Sim.Run(1, "W", "K");
        Assert.True(H.currentState == S.Dashing && Mathf.Abs(z + H.dash.range - P.z) < 0.5f);

        // The obstacle at x -8 stands over the target: the blink stops short of it.
        Place(new Vector3(-8, 1, -5));
        Sim.Run(60);
        Sim.Run(3, "W");
        Sim.Run(1, "W", "K");
        Assert.InRange(P.z, -2.5f, 2.5f);

        // A nearer obstacle made later, so the engine may list it second: the blink stops short of it.
        GameObject wall = new GameObject("Wall");
        wall.tag = "Obstacle";
        wall.transform.position = new Vector3(-8, 1.5f, -1);
        wall.transform.localScale = new Vector3(3, 3, 0.5f);
        wall.AddComponent<BoxCollider>();
        Place(new Vector3(-8, 1, -5));
        Sim.Run(60);
        Sim.Run(3, "W");
        Sim.Run(1, "W", "K");
        Assert.InRange(P.z, -4.5f, -1.5f);

        // A hand between the hero and a free target takes the dash's damage.
        Place(new Vector3(0, 1, 0));
        Sim.Run(60, Hand(0, 1, 4));
        Sim.Run(3, "W", Hand(0, 1, 4));
        Sim.Run(1, "W", "K", Hand(0, 1, 4));
        Assert.True(LeftHand.currentHealth < LeftHand.maxHealth && P.z > 8);
    }

    /// <summary>
    /// From above the boss, L starts a dive. Within five frames it lowers the boss's health and
    /// leaves the hero falling with upward speed. A dive onto the platform breaks it into four
    /// FractureLerp pieces; 400 frames later it is whole, with its collider on and no pieces left.
    /// </summary>
    [Fact]
    public void LDivesBouncesOffBossAndBreaksPlatformWhichComesBack()
    {
        Play();
        Place(new Vector3(0, 10, 16), S.Falling);
        float health = BossHealth;
        Sim.Run(1, "L");
        Assert.Equal(S.Diving, H.currentState);
        Sim.Run(5);
        Assert.True(BossHealth < health && H.rb.velocity.y > 0 && H.currentState == S.Falling);

        Platform platform = GameObject.Find("Platform").GetComponent<Platform>();
        Sim.Run(60);
        Place(new Vector3(8, 12, 4), S.Falling);
        Sim.Run(1, "L");
        Sim.Run(10);
        Assert.True(platform._isBroken && Sim.Printed("platformBreak"));
        Assert.Equal(4, platform.GetComponentsInChildren<FractureLerp>().Length);
        Sim.Run(400);
        Assert.True(!platform._isBroken && platform.GetComponent<Collider>().enabled);
        Assert.Empty(platform.GetComponentsInChildren<FractureLerp>());
    }

    /// <summary>
    /// M drops a mine at the hero's spot, the origin after Play, and starts the cooldown. The left
    /// hand held at the mine sets it off with the hero 8 units away, and the mine object is gone
    /// afterwards.
    /// </summary>
    [Fact]
    public void MDropsMineThatGoesOffOnTheBoss()
    {
        Play();
        Sim.Run(1, "M");
        Near(Vector3.zero, GameObject.Find("Mine(Clone)").transform.position);
        Assert.True(H.mine.isOnCooldown && Sim.Printed("mineSpawn"));
        Place(new Vector3(0, 1, -8));
        Sim.Run(40, Hand(0, 0.5f, 0));
        Assert.True(Sim.Printed("mineTrigger") && Sim.Printed("explosion"));
        Assert.Null(GameObject.Find("Mine(Clone)"));
    }

    /// <summary>
    /// Twenty-five RightArrow frames turn the stand to yaw 315, that is -45° at 1.8° a frame, the
    /// same rate that gives 90° in 50 frames. Ten UpArrow frames bring the camera 2 units closer; a
    /// long DownArrow hold stops at maxDistance.
    /// </summary>
    [Fact]
    public void ArrowsTurnAndZoomTheCameraWithinLimits()
    {
        Play();
        HeroCameraStand stand = GM._heroCameraStand;
        Transform camera = GM._heroCamera.transform;
        float distance = camera.localPosition.magnitude;
        Sim.Run(25, "RightArrow");
        Assert.Equal(315f, stand.transform.eulerAngles.y, 0);
        Sim.Run(10, "UpArrow");
        Assert.Equal(distance - 2, camera.localPosition.magnitude, 1);
        Sim.Run(500, "DownArrow");
        Assert.Equal(stand.maxDistance, camera.localPosition.magnitude, 1);
    }

    [Fact]
    public void ICyclesInputTypesAndAPadDrivesTheHero()
    {
        Play();
        Sim.Run(1, "I");
        Sim.Run(20, "axis:PS4_LeftStickY=1");
        Assert.Equal(4f, P.z, 1);
        Sim.Run(1, "JoystickButton1");
        Assert.Equal(S.Jumping, H.currentState);
        Sim.Run(1, "I");
        Sim.Run(1);
        Sim.Run(1, "I");
        Assert.Equal(InputManager.E_ControllerType.Keyboard, InputManager.Instance.controllerType);
        // An axis the input settings lack is reported.
        InputManager.Instance.psController.moveHorizontalAxis = "Unplugged";
        Sim.Run(1);
        Sim.Run(2, "I");
        Assert.True(Sim.Printed("warning: Input error in ControllerInput_PS4"));
    }

    /// <summary>
    /// Each swipe starts with the hand waiting 6 units to the hero's side. It then crosses 12 units
    /// in steps of 0.5, knocking the hero back and lowering its health, with the bar showing health
    /// over maxHealth. The hand then lifts 8 above. Two swipes bring health to exactly 0, and the
    /// game-over menu shows the hero losing.
    /// </summary>
    [Fact]
    public void SwipedToZeroTheBossWins()
    {
        Play();
        for (int swipe = 0; swipe < 2; swipe++)
        {
            // Two hundred frames before each swipe let the hero settle after the previous
            // knockback.
            Sim.Run(200);
            Vector3 p = P;
            float health = H.currentHealth;
            // From the side, sweeping through the hero at 25 units a second.
            Sim.Run(40, Hand(p.x - 6, p.y, p.z));
            for (float x = -6; x <= 6; x += 0.5f) Sim.Run(1, Hand(p.x + x, p.y, p.z));
            Assert.True(H.currentHealth < health && H.currentState == S.KnockedBack);
            Assert.Equal(H.currentHealth / H.maxHealth, GM.heroHealthUI.healthBar.fillAmount);
            Sim.Run(40, Hand(p.x + 6, p.y + 8, p.z));
        }
        Assert.Equal(0f, H.currentHealth);
        Assert.True(GM.gameOverMenu.HeroLoses.activeSelf);
    }

    /// <summary>
    /// At x 40 and falling, the hero leaves the play area. Within 120 frames it is back at the
    /// Respawn-tagged point, with controls, damage, gravity and collider off and the bubble and
    /// aura shown. Sixty frames later it is grounded with controls back but still immune to damage;
    /// 110 more end the immunity and hide the bubble.
    /// </summary>
    [Fact]
    public void FallingOutOrRestartRespawnsWithTheTeleport()
    {
        Play();
        Place(new Vector3(40, 1, 0), S.Falling);
        Sim.Run(120);
        Near(Respawn, P);
        Assert.True(H.gameplayControlsDisabled && !H.canTakeDamage && !H.rb.useGravity && !H.capsuleCollider.enabled);
        Assert.True(H.respawnBubble.activeSelf && H.aura.activeSelf && Sim.Printed("outOfBoundsExplosion") && Sim.Printed("respawn"));
        Sim.Run(60);
        Assert.True(!H.gameplayControlsDisabled && H.currentState == S.Grounded);
        H.TakeDamage(10);
        Assert.Equal(H.maxHealth, H.currentHealth);
        Sim.Run(110);
        Assert.True(H.canTakeDamage && !H.respawnBubble.activeSelf);

        // The pause menu's restart heals and respawns.
        H.TakeDamage(30);
        // Moved back to the centre first, so the respawn at the end is a real move; in the pause
        // menu S goes from Resume to Restart.
        Place(Vector3.zero);
        Sim.Run(1, "P");
        Sim.Run(1, "S");
        Sim.Run(1, "Space");
        Assert.Equal(H.maxHealth, H.currentHealth);
        Near(Respawn, P);
        Assert.True(H.gameplayControlsDisabled);
    }

    /// <summary>
    /// With both jumps spent, the hero falls out. After respawning, two presses again reach the
    /// second jump's upward speed of 15.
    /// </summary>
    [Fact]
    public void ARespawnedHeroHasBothJumpsAgain()
    {
        Play();
        JumpTwice();
        Place(new Vector3(40, 1, 0), S.Falling);
        Sim.Run(200);
        JumpTwice();
        Assert.Equal(15f, H.rb.velocity.y, 1);
    }

    /// <summary>
    /// A blink empties the dash meter below 0.1 within four frames; after the cooldown's length in
    /// frames plus two it is full.
    /// </summary>
    [Fact]
    public void KEmptiesTheDashMeterWhichRefillsOverTheCooldown()
    {
        Play();
        Image meter = GameObject.Find("DashCooldownMeter").GetComponent<Image>();
        Sim.Run(3, "W");
        Sim.Run(1, "W", "K");
        Sim.Run(4);
        Assert.True(meter.fillAmount < 0.1f);
        Sim.Run((int)(H.dash.cooldown / Time.deltaTime) + 2);
        Assert.Equal(1f, meter.fillAmount);
    }

    /// <summary>
    /// The mine is at the origin and the hero 4 units behind it. After 200 frames the hero is
    /// grounded at rest and has not slid past z -10.
    /// </summary>
    [Fact]
    public void AHeroPushedByAMineStopsOnTheGround()
    {
        Play();
        Sim.Run(1, "M");
        // Out of the mine's knockback, in its blast: pushed along the ground, the friction stops it.
        Place(new Vector3(0, 1, -4));
        Sim.Run(200, Hand(0, 0.5f, 0));
        Assert.True(Sim.Printed("explosion") && H.currentState == S.Grounded);
        Assert.True(H.rb.velocity.magnitude < 0.01f && P.z > -10, P.ToString());
    }

    /// <summary>
    /// The hand moves 0.05 a frame, 2.5 units a second, from z 12 to 8.5, half a unit ahead of the
    /// hero. Trigger 1 grabs, raising the hand to 4 lifts the hero above 3, trigger 0 drops it into
    /// Falling, and it lands at full health.
    /// </summary>
    [Fact]
    public void GrabbedTheHeroIsHeldAndReleasedFalling()
    {
        Play();
        Place(new Vector3(0, 1, 8));
        // The hand comes near, rests, then closes in too slowly to swipe.
        Sim.Run(60, Hand(0, 1, 12));
        for (float z = 12; z >= 8.5f; z -= 0.05f) Sim.Run(1, Hand(0, 1, z));
        Sim.Run(2, Hand(0, 1, 8.5f), "vr1:trigger=1");
        Assert.Equal(S.Grabbed, H.currentState);
        for (float y = 1; y <= 4; y += 0.05f) Sim.Run(1, Hand(0, y, 8.5f));
        Assert.True(P.y > 3);
        Sim.Run(1, Hand(0, 4, 8.5f), "vr1:trigger=0");
        Assert.Equal(S.Falling, H.currentState);
        Sim.Run(200);
        Assert.True(H.currentState == S.Grounded && H.currentHealth == H.maxHealth);
    }

    /// <summary>
    /// L on the ground keeps Grounded, and Space during the blink keeps both jumps. Dropped onto
    /// the boss the hero stands grounded, yet not on something other than the boss, and walking
    /// back with S takes it off. Left at the edge, it slides off and lands near y 1.
    /// </summary>
    [Fact]
    public void AbilitiesWaitForTheirStates()
    {
        Play();
        // No dive from the ground; no jump while the blink has the controls.
        Sim.Run(1, "L");
        Assert.Equal(S.Grounded, H.currentState);
        Sim.Run(3, "W");
        Sim.Run(1, "W", "K");
        Sim.Run(1, "Space");
        Assert.Equal(2, H.jump.remainingAmount);
        // On the boss the hero stands, but not on something other than the boss; off it, it falls.
        Place(new Vector3(0, 8, 16), S.Falling);
        Sim.Run(60);
        Assert.True(H.currentState == S.Grounded && !H.IsOnSomethingNoBoss(0.1f));
        Sim.Run(30, "S");
        Assert.NotEqual(S.Grounded, H.currentState);
        // Left on the boss's edge with its centre past it, the hero slips off to the ground.
        Place(new Vector3(-2.3f, 7, 14.9f), S.Falling);
        Sim.Run(100);
        Assert.True(H.currentState == S.Grounded && P.y < 1.1f, P.ToString());
    }
}
