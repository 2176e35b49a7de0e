/*
 * Each small component is built on a bare GameObject with its public fields set, then driven with
 * Loop.Frame for single frames or Sim.Run for runs of frames, some with input tokens such as a
 * held key. Positions, rotations, scales, materials or children are then checked against values
 * worked out from those fields. The constructor resets the shared Loop before every case. Dispose
 * fails the case if the loop counted any component exception, so an error thrown inside a
 * component fails it even when its asserts pass. The last case starts the full scene through
 * Sim.Start instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The first commit's small components, each built on its own and run through the frame loop.</summary>
public class ComponentTests : System.IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for every test, so the loop is reset before each case and
    /// errors counted in one case cannot reach the next one's Dispose check.
    /// </summary>
    public ComponentTests() { Loop.echo = false; Loop.Reset(); }

    // A component's exception is caught and counted by the loop, as the engine logs it: none may occur.
    public void Dispose() { Assert.Equal(0, Loop.errors); }

    /// <summary>
    /// Builds a named object at a world position, used for control points, cameras and targets.
    /// </summary>
    static GameObject Go(string name, Vector3 pos) { var go = new GameObject(name); go.transform.position = pos; return go; }

    /// <summary>
    /// Compares by distance instead of exact equality because positions come from float
    /// trigonometry over many frames; the message shows both vectors when the check fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) { Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " != " + actual); }

    // Six points on a line, one unit apart: the object runs x = 1..4, at segment start + progress.
    static SplineMover Spline(bool repeat)
    {
        SplineMover mover = new GameObject("Spline").AddComponent<SplineMover>();
        // Point i sits at (i, 0, 0), so the rider's x reads directly as its distance along the
        // line.
        for (int i = 0; i < 6; i++) mover.controlPointsList.Add(Go("P" + i, new Vector3(i, 0, 0)).transform);
        // The rider is a separate object, so the motion is read from targetObject and not from the
        // mover's own transform.
        mover.targetObject = new GameObject("Rider");
        mover.repeat = repeat;
        return mover;
    }

    /// <summary>
    /// Records x for 40 frames, checking each frame that the rider stays on the x axis and faces
    /// +x. Before the wrap every x lies strictly between 1 and 4 and the last one passed 3.7, and
    /// the wrapped x is 1 again, so the ride covers point 1 toward point 4 and restarts at point 1.
    /// </summary>
    [Fact]
    public void SplineMoverRunsFromPoint1ToTheEndAndWrapsToPoint1()
    {
        Transform rider = Spline(true).targetObject.transform;
        var xs = new List<float>();
        for (int i = 0; i < 40; i++) { Loop.Frame(); xs.Add(rider.position.x); Near(new Vector3(rider.position.x, 0, 0), rider.position); Near(Vector3.right, rider.forward); }
        // The range starts at 1 so i - 1 is valid; First throws if x never goes back, which fails
        // the case when the rider does not wrap within 40 frames.
        int wrap = Enumerable.Range(1, xs.Count - 1).First(i => xs[i] < xs[i - 1]);
        Assert.True(xs[wrap - 1] > 3.7f && xs.Take(wrap).All(x => x > 1f && x < 4f));
        Assert.Equal(1f, xs[wrap], 3);
    }

    /// <summary>
    /// Without repeat, 60 frames reach the end; 20 more must leave the position exactly unchanged,
    /// and the rest point is x 4.
    /// </summary>
    [Fact]
    public void SplineMoverWithoutRepeatHoldsAtTheEnd()
    {
        Transform rider = Spline(false).targetObject.transform;
        Sim.Run(60);
        Vector3 end = rider.position;
        Sim.Run(20);
        Assert.Equal(end, rider.position);
        Near(new Vector3(4, 0, 0), end, 0.01f);
    }

    /// <summary>
    /// Flies to a point 10 units away on the ground at 45°. Range R = v² sin 90° / g gives v² =
    /// 10g, so the peak is 10g · sin²45° / 2g = 2.5; the 2.3 to 2.8 window and the 0.4 landing
    /// tolerance allow for frame stepping.
    /// </summary>
    [Fact]
    public void TrajectoryFliesTheProjectileOnAnArcToTheTarget()
    {
        Trajectory trajectory = new GameObject("Thrower").AddComponent<Trajectory>();
        trajectory.firingAngle = 45f;
        trajectory.Projectile = new GameObject("Ball").transform;
        trajectory.startTrajectory(trajectory.Projectile, new Vector3(10, 0, 0));
        float peak = 0f;
        // Ninety frames cover the whole flight; the peak is kept as the running maximum of y.
        for (int i = 0; i < 90; i++) { Loop.Frame(); peak = Mathf.Max(peak, trajectory.Projectile.position.y); }
        Assert.InRange(peak, 2.3f, 2.8f); // v² sin²45 / 2g = 2.5
        Near(new Vector3(10, 0, 0), trajectory.Projectile.position, 0.4f);

        // Started again mid-flight with another object: that object flies, the earlier flight stops, the callback comes once.
        trajectory.startTrajectory(trajectory.Projectile, new Vector3(20, 0, 0));
        // Ten frames into the flight toward x 20 the ball is mid-air; its position is kept to show
        // the next start freezes it.
        Sim.Run(10);
        Vector3 stopped = trajectory.Projectile.position;
        Transform other = new GameObject("Other").transform;
        int arrived = 0;
        // The counter shows the callback fires on arrival and only once, even over 90 frames,
        // longer than the flight.
        trajectory.startTrajectory(other, new Vector3(-10, 0, 0), done => arrived++);
        Sim.Run(90);
        // Exact equality: the earlier projectile must not move at all once the new flight starts.
        Assert.Equal(stopped, trajectory.Projectile.position);
        Near(new Vector3(-10, 0, 0), other.position, 0.4f);
        Assert.Equal(1, arrived);
    }

    /// <summary>
    /// Speed π/2 a second, radius 2, centre (1, 3, 5). At 25 frames the angle is π/4, so x = 1 + 2
    /// sin 45° ≈ 2.414 and z = 5 + 2 cos 45° ≈ 6.414, with y held at centery. At 50 frames the
    /// angle is π/2, giving (3, 3, 5). The angle runs from +z toward +x.
    /// </summary>
    [Fact]
    public void RoundMovementCirclesTheCenterInXZ()
    {
        RoundMovement round = new GameObject("Round").AddComponent<RoundMovement>();
        round.speed = Mathf.PI / 2; round.rad = 2; round.centerx = 1; round.centery = 3; round.centerz = 5;
        Sim.Run(25);
        Near(new Vector3(1 + 2 * Mathf.Sin(Mathf.PI / 4), 3, 5 + 2 * Mathf.Cos(Mathf.PI / 4)), round.transform.position);
        Sim.Run(25);
        Near(new Vector3(3, 3, 5), round.transform.position);
    }

    /// <summary>
    /// Starts at y 10. One frame in, the height is within the amplitude of 2, and after 100 frames
    /// it matches 10 + 2 sin(0.5 t), with t the loop's Time.time and x and z unchanged.
    /// </summary>
    [Fact]
    public void FloatObjectBobsAroundItsStartHeight()
    {
        FloatObject bob = Go("Bob", new Vector3(4, 10, -2)).AddComponent<FloatObject>();
        Loop.Frame();
        Assert.InRange(bob.transform.position.y, 8f, 12f);
        Sim.Run(100);
        Near(new Vector3(4, 10 + 2 * Mathf.Sin(0.5f * Time.time), -2), bob.transform.position);
    }

    /// <summary>
    /// Three degrees a frame for 30 frames is 90° of yaw, which turns forward from +z to +x.
    /// </summary>
    [Fact]
    public void SpiralingTurnsByDegreesPerFrame()
    {
        Spiraling spin = new GameObject("Spin").AddComponent<Spiraling>();
        spin.rotationSpeedUp = 3;
        Sim.Run(30);
        Near(Vector3.right, spin.transform.forward);
    }

    /// <summary>
    /// Five frames plus one is six frames at 10° each, so the yaw is 60°. The orb moves just before
    /// the last frame: the trail takes the orb's x and z exactly that frame and sits between the
    /// orb's height and one unit above it.
    /// </summary>
    [Fact]
    public void LifeOrbTrailsSpinAndFollowTheOrbWithinAUnitAbove()
    {
        LifeOrbTrails trail = new GameObject("Trail").AddComponent<LifeOrbTrails>();
        trail.rotationSpeedY = 10;
        trail.orb = Go("Orb", new Vector3(2, 5, -1)).transform;
        Sim.Run(5);
        trail.orb.position = new Vector3(7, 1, 3);
        Loop.Frame();
        Vector3 p = trail.transform.position;
        Assert.True(p.x == 7 && p.z == 3 && p.y >= 1 && p.y <= 2, p.ToString());
        Assert.Equal(60f, trail.transform.eulerAngles.y, 2);
    }

    /// <summary>
    /// The head sits at the origin. With the camera at z 10 it faces +z, and one frame after the
    /// camera moves to x -5 it faces -x, so the facing follows the camera's current position.
    /// </summary>
    [Fact]
    public void LookAtHeadFacesTheMainCamera()
    {
        GameObject cam = Go("Camera", new Vector3(0, 0, 10));
        cam.tag = "MainCamera";
        LookAtHead head = new GameObject("Head").AddComponent<LookAtHead>();
        Loop.Frame();
        Near(Vector3.forward, head.transform.forward);
        cam.transform.position = new Vector3(-5, 0, 0);
        Loop.Frame();
        Near(Vector3.left, head.transform.forward);
    }

    /// <summary>
    /// The target is due +x of the arms at the origin, a 90° yaw. An arm with strictFollowPivot
    /// reaches 45°, half the turn from rest. The left arm is the right arm's rotation rolled 180°,
    /// yawed 10° and pitched 3°. An arm without a pivot faces the target straight on.
    /// </summary>
    [Fact]
    public void ArmsTurnPartWayFromRestTowardTheTargetOrLookStraightWithoutPivot()
    {
        GameObject target = Go("Target", new Vector3(10, 0, 0));
        var right = new GameObject("RightArm").AddComponent<LookAtObjectRightArm>();
        var left = new GameObject("LeftArm").AddComponent<LookAtObjectLeftArm>();
        var plain = new GameObject("PlainArm").AddComponent<LookAtObjectRightArm>();
        right.target = left.target = plain.target = target;
        right.strictFollowPivot = new GameObject("PivotR").transform;
        left.strictFollowPivot = new GameObject("PivotL").transform;
        Sim.Run(5);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 45, 0), right.transform.rotation) < 0.1f);
        // The extra rotations are multiplied on the right, so they turn about the arm's own axes
        // in the order z, y, x.
        Quaternion flipped = right.transform.rotation * Quaternion.Euler(0, 0, 180) * Quaternion.Euler(0, 10, 0) * Quaternion.Euler(3, 0, 0);
        Assert.True(Quaternion.Angle(flipped, left.transform.rotation) < 0.1f);
        Near(Vector3.right, plain.transform.forward);
    }

    /// <summary>
    /// Scale starts at 1 and changes by -0.1 a frame. Five frames leave 0.5 with the object active;
    /// seven more would take it to -0.2, and the object is inactive by then.
    /// </summary>
    [Fact]
    public void ShrinkScriptShrinksThenDeactivatesBelowZero()
    {
        ShrinkScript shrink = new GameObject("Shrink").AddComponent<ShrinkScript>();
        shrink.transformSpeed = -0.1f;
        Sim.Run(5);
        Near(Vector3.one * 0.5f, shrink.transform.localScale);
        Assert.True(shrink.gameObject.activeSelf);
        Sim.Run(7);
        Assert.False(shrink.gameObject.activeSelf);
    }

    /// <summary>
    /// The MeshRenderer is added first so there is a Renderer material to scroll. After 80 frames
    /// the _MainTex offset equals Time.time times each speed: 0.5 for x and 0.25 for y.
    /// </summary>
    [Fact]
    public void TextureOffsetScrollsTheMaterialByTime()
    {
        GameObject quad = new GameObject("Quad");
        quad.AddComponent<MeshRenderer>();
        TextureOffset scroll = quad.AddComponent<TextureOffset>();
        scroll.scrollSpeedX = 0.5f; scroll.scrollSpeedY = 0.25f;
        Sim.Run(80);
        Vector2 offset = quad.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
        Near(new Vector3(Time.time * 0.5f, Time.time * 0.25f), offset);
    }

    /// <summary>
    /// Starts with tilt x 20, roll z 30 and a non-uniform scale. One frame later the x tilt stays,
    /// the roll is zeroed and the yaw is a whole number of degrees. The scale is a single value in
    /// 1.5..3 on all axes, and the component has removed itself.
    /// </summary>
    [Fact]
    public void RandomRotationScaleTurnsYawScalesUniformlyAndRemovesItself()
    {
        GameObject prop = new GameObject("Prop");
        prop.transform.eulerAngles = new Vector3(20, 0, 30);
        prop.transform.localScale = new Vector3(2, 1, 1);
        prop.AddComponent<RandomRotationScale>();
        Loop.Frame();
        Vector3 e = prop.transform.eulerAngles, s = prop.transform.localScale;
        // DeltaAngle is used for z because a zero roll may read back from eulerAngles as 360.
        Assert.True(Mathf.Abs(e.x - 20) < 0.01f && Mathf.Abs(Mathf.DeltaAngle(e.z, 0)) < 0.01f && Mathf.Abs(e.y - Mathf.Round(e.y)) < 0.01f, e.ToString());
        Assert.True(s.x == s.y && s.y == s.z && s.x >= 1.5f && s.x <= 3f, s.ToString());
        Assert.Null(prop.GetComponent<RandomRotationScale>());
    }

    [Fact]
    public void RandomRotation90DegreesPicksQuarterTurns()
    {
        // Twenty objects start at yaw 10; each ends at 10 plus a multiple of 90, wrapped into
        // 0..360. More than two distinct yaws show the pick varies instead of being fixed.
        var props = Enumerable.Range(0, 20).Select(i => new GameObject("Prop" + i)).ToList();
        foreach (GameObject p in props) { p.transform.eulerAngles = new Vector3(0, 10, 0); p.AddComponent<RandomRoation90Degrees>(); }
        Loop.Frame();
        var yaws = props.Select(p => Mathf.Round(p.transform.eulerAngles.y)).ToList();
        Assert.All(yaws, y => Assert.Contains(y, new[] { 10f, 100f, 190f, 280f }));
        Assert.True(yaws.Distinct().Count() > 2);
    }

    /// <summary>
    /// A child at local x 1 under a parent at x 5 sits at world x 6. After one frame it has no
    /// parent, and moving the old parent to the origin leaves it at 6, so the world position was
    /// kept on detaching.
    /// </summary>
    [Fact]
    public void RemoveMyParentDetachesKeepingItsWorldPosition()
    {
        GameObject parent = Go("Parent", new Vector3(5, 0, 0));
        GameObject child = new GameObject("Child");
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = new Vector3(1, 0, 0);
        child.AddComponent<RemoveMyParent>();
        Loop.Frame();
        parent.transform.position = Vector3.zero;
        Assert.Null(child.transform.parent);
        Near(new Vector3(6, 0, 0), child.transform.position);
    }

    /// <summary>
    /// Each press of J makes one child per entry of turhatKuvat from turhaKuva, child i showing
    /// sprite i, placed with |x| and |y| in 80..160 and |z| in 140..160 around the camera at the
    /// origin. Holding J for three frames makes only one batch. The frame without J releases the
    /// key, so the next J adds three more.
    /// </summary>
    [Fact]
    public void Jekku1ScattersOneSpritePerEntryOnEachPressOfJ()
    {
        Go("Camera", new Vector3(0, 0, 0)).tag = "MainCamera";
        GameObject prefab = new GameObject("Picture");
        prefab.AddComponent<SpriteRenderer>();
        Jekku1 jekku = new GameObject("Jekku").AddComponent<Jekku1>();
        jekku.turhaKuva = prefab;
        jekku.turhatKuvat = new[] { new Sprite("a"), new Sprite("b"), new Sprite("c") };
        Sim.Run(3, "J");
        Assert.Equal(3, jekku.transform.childCount);
        for (int i = 0; i < 3; i++)
        {
            Transform t = jekku.transform.GetChild(i);
            Assert.Same(jekku.turhatKuvat[i], t.GetComponent<SpriteRenderer>().sprite);
            Vector3 p = t.position;
            Assert.True(Mathf.Abs(p.x) >= 80 && Mathf.Abs(p.x) <= 160 && Mathf.Abs(p.y) >= 80 && Mathf.Abs(p.y) <= 160 && Mathf.Abs(p.z) >= 140 && Mathf.Abs(p.z) <= 160, p.ToString());
        }
        Sim.Run(1);
        Sim.Run(1, "J");
        Assert.Equal(6, jekku.transform.childCount);
    }

    [Fact]
    public void ObjectPoolingManagerHandsOutItsObjectsAndTopsUpWhenEmpty()
    {
        GameObject host = new GameObject("Pool");
        // The host is inactive while the counts are set, so the component cannot run Awake with
        // its default counts before initObjCount 2 and subsequentObjCount 3 are in place.
        host.SetActive(false);
        ObjectPoolingManager pool = host.AddComponent<ObjectPoolingManager>();
        pool.initObjCount = 2; pool.subsequentObjCount = 3;
        host.SetActive(true);
        Loop.Frame();
        // Two gets take both starting objects. The third finds none free and tops up by
        // subsequentObjCount, giving 2 + 3 = 5 children.
        var taken = new List<GameObject> { pool.getGameObject(), pool.getGameObject() };
        Assert.Equal(2, host.transform.childCount);
        taken.Add(pool.getGameObject());
        Assert.Equal(5, host.transform.childCount);
        // Handed-out objects stay inactive and parented to the pool; activating and placing them
        // is left to the caller.
        Assert.All(taken, go => Assert.True(go && !go.activeSelf && go.transform.parent == host.transform));
        Assert.Equal(3, taken.Distinct().Count());
        taken[0].SetActive(true);
        taken[0].transform.parent = null;
        // The object was activated and unparented the way a user would; returning it reparents it
        // and deactivates it.
        pool.resetGameObject(taken[0]);
        Assert.True(taken[0].transform.parent == host.transform && !taken[0].activeSelf);
        // The returned object is handed out again after the two still free.
        pool.getGameObject(); pool.getGameObject();
        Assert.Same(taken[0], pool.getGameObject());
        // Still five children: reuse made no new objects.
        Assert.Equal(5, host.transform.childCount);

        // A pool made after this one is gone, with an object still free, hands out live objects of its own.
        pool.resetGameObject(taken[0]);
        // The host is destroyed while taken[0] is back in its pool; the next pool must hand out an
        // object parented to itself.
        Object.Destroy(host);
        // Object.Destroy takes effect at the end of the frame, so one frame runs before the next
        // pool is made.
        Loop.Frame();
        GameObject next = new GameObject("NextPool");
        // No counts are set here, so the component's defaults apply, and the first get works right
        // after AddComponent.
        Assert.True(next.AddComponent<ObjectPoolingManager>().getGameObject().transform.parent == next.transform);
    }

    /// <summary>
    /// Ten child segments. HP 450 lights the first four, one per full 100, and HP 1000 lights all
    /// ten.
    /// </summary>
    [Fact]
    public void LifeBarShowsOneSegmentPerTenthOfHP()
    {
        LifeBar bar = new GameObject("LifeBar").AddComponent<LifeBar>();
        for (int i = 0; i < 10; i++) new GameObject("Segment" + i).AddComponent<MeshRenderer>().transform.SetParent(bar.transform);
        bar.HP = 450;
        Loop.Frame();
        Assert.Equal(new[] { true, true, true, true, false, false, false, false, false, false }, bar.lifeBars.Select(r => r.enabled));
        bar.HP = 1000;
        Loop.Frame();
        Assert.All(bar.lifeBars, r => Assert.True(r.enabled));
    }

    /// <summary>
    /// One frame lets HealthIndicator start, then UpdateHealth(1) flashes _EmissionColor. After 10
    /// frames the colour is near its bright red target: red above 1.4, green and blue below 0.15.
    /// After 12 more it is exactly white again.
    /// </summary>
    [Fact]
    public void FlashColorFadesToTheBrightTargetAndBackOnTheOwnersMaterial()
    {
        GameObject owner = new GameObject("Spheres");
        Material mat = owner.AddComponent<MeshRenderer>().material;
        HealthIndicator indicator = owner.AddComponent<HealthIndicator>();
        Loop.Frame();
        indicator.UpdateHealth(1f);
        Sim.Run(10);
        Color peak = mat.GetColor("_EmissionColor");
        Assert.True(peak.r > 1.4f && peak.g < 0.15f && peak.b < 0.15f, peak.ToString());
        Sim.Run(12);
        Assert.Equal(Color.white, mat.GetColor("_EmissionColor"));
    }

    /// <summary>
    /// After 5 frames of the full scene, each taunt key held for one frame switches the hero
    /// model's Animator layer 0 state at once: Z down, X left, C up, V right.
    /// </summary>
    [Fact]
    public void HashIDAndTauntKeysPlayTheTauntStates()
    {
        Sim.Start();
        Sim.Run(5);
        Animator animator = GameManager.Instance.hero.transform.FindChild("HeroModel/HeroModel").GetComponent<Animator>();
        foreach (var (key, state) in new[] { ("Z", "DownTaunt"), ("X", "LeftTaunt"), ("C", "UpTaunt"), ("V", "RightTaunt") })
        {
            Sim.Run(1, key);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName(state), key + " should play " + state);
        }
    }
}
