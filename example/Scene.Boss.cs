using UnityEngine;

public static partial class Scene
{
    /// <summary>
    /// The boss rig at the far end of the ground, facing the hero: the play area's root with the head camera
    /// (device 0) and the two tracked controllers (devices 1 and 2, poses relative to the root), the bones that
    /// follow the head, the body and core, the two hands that follow the controllers, the hero AI's attack
    /// zone, the spell ball of the shield burst, and the haptic, template and scanner test scripts.
    /// At rest the hands are out of the hero's reach; only the VR input brings them to it.
    /// </summary>
    static void BuildBoss()
    {
        // Turned to face the hero: the devices' poses are in the rig's frame, +z toward the hero; rig-local
        // (x, y, z) is world (-x, y, 16 - z), so the hero's start (0, 1, 0) is pose (0, 1, 16).
        GameObject rig = Obj("BossRig", null, new Vector3(0, 0, 16));
        rig.transform.rotation = Quaternion.Euler(0, 180, 0);
        Transform head = Tracked("Camera (eye)", rig.transform, SteamVR_TrackedObject.EIndex.Hmd, new Vector3(0, 8, 0));
        Transform left = Tracked("Controller (left)", rig.transform, SteamVR_TrackedObject.EIndex.Device1, new Vector3(-4, 4, 2));
        Transform right = Tracked("Controller (right)", rig.transform, SteamVR_TrackedObject.EIndex.Device2, new Vector3(4, 4, 2));

        // The spine up to the head bone, 8 above the root bone, so the body hangs bodyOffset under the head.
        BossBoneManager bones = rig.AddComponent<BossBoneManager>();
        bones.headCamera = head;
        bones.rootBone = Obj("RootBone", rig.transform, new Vector3(0, 0, 16)).transform;
        bones.pelvis = Obj("Pelvis", bones.rootBone, new Vector3(0, 3, 16)).transform;
        bones.lowAbs = Obj("LowAbs", bones.pelvis, new Vector3(0, 4, 16)).transform;
        bones.midAbs = Obj("MidAbs", bones.lowAbs, new Vector3(0, 5, 16)).transform;
        bones.highAbs = Obj("HighAbs", bones.midAbs, new Vector3(0, 6, 16)).transform;
        bones.chest = Obj("Chest", bones.highAbs, new Vector3(0, 7, 16)).transform;
        bones.head = Obj("Head", bones.chest, new Vector3(0, 8, 16)).transform;
        bones.laserPointer = Obj("LaserPointer", bones.rootBone, new Vector3(0, 6, 16)).transform;
        bones.rotationSphere = Obj("RotationSphere", rig.transform, new Vector3(0, 4, 14)).transform;
        bones.bodyOffset = new Vector3(0, -8, 0);

        GameObject manager = Obj("BossManager");
        BossManager bossManager = manager.AddComponent<BossManager>();

        // Parts: the body stands on the ground; the core sits low on its front, in the hero's reach.
        GameObject body = Box("BossBody", new Vector3(0, 3, 16), new Vector3(4, 6, 3), "Boss", bones.pelvis);
        body.AddComponent<BossBody>().damageResistancePercentage = 0.2f;
        GameObject core = Box("BossCore", new Vector3(0, 1.5f, 14.2f), new Vector3(1.2f, 1.2f, 0.6f), "Boss", bones.lowAbs);
        BossCore bossCore = core.AddComponent<BossCore>();
        bossCore.infiniteHealth = false;
        bossCore.maxHealth = 100;
        bossCore.damageResistancePercentage = 0.5f;

        bones.left = Hand("BossHandLeft", rig.transform, left).transform;
        bones.right = Hand("BossHandRight", rig.transform, right).transform;
        // Reads its hand's follow target each frame and logs every frame, so it waits switched off.
        bones.right.gameObject.AddComponent<TemplateScript>().enabled = false;

        // Kinematic, so the static parts inside it are reported too.
        GameObject zone = Obj("HeroAI_AttackZone", rig.transform, new Vector3(0, 3.5f, 15));
        zone.AddComponent<Rigidbody>().isKinematic = true;
        BoxCollider zoneBox = zone.AddComponent<HeroAI_AttackZone>().GetComponent<BoxCollider>();
        zoneBox.isTrigger = true;
        zoneBox.size = new Vector3(14, 7, 6);

        // Hidden by its own Start; the shield burst places and enables it.
        GameObject spellBall = Obj("SpellBall", null, new Vector3(0, 3, 14));
        Obj("SmallBall", Obj("SpellBallModel", spellBall.transform).transform);
        bossManager.shieldBurst.spellBall = spellBall.AddComponent<SpellBallScript>();
        bossManager.shieldBurst.cooldown = 5f;

        Obj("HapticManager").AddComponent<HapticManager>();
        // Away from the hero's start, so C (also a taunt) grabs only a hero that came near.
        Obj("ScannerTest", null, new Vector3(-20, 1, -15)).AddComponent<ScannerTestScript>();
    }

    /// <summary>A tracked device under the play area, at rest at pose until its device reports one.</summary>
    static Transform Tracked(string name, Transform rig, SteamVR_TrackedObject.EIndex index, Vector3 pose)
    {
        GameObject device = Obj(name, rig);
        device.transform.localPosition = pose;
        device.AddComponent<SteamVR_TrackedObject>().index = index;
        return device.transform;
    }

    /// <summary>
    /// A boss hand: a trigger box with a Rigidbody (no gravity) that follows target, its fingers (a child trigger,
    /// hit through its BossHandCollider) toward the hero, a grab capsule a little larger than the hand, and the
    /// hand model's Animator.
    /// </summary>
    static GameObject Hand(string name, Transform rig, Transform target)
    {
        GameObject hand = Box(name, target.position, new Vector3(1.5f, 1.5f, 1.5f), "Boss", rig);
        hand.GetComponent<BoxCollider>().isTrigger = true;
        hand.AddComponent<Rigidbody>().useGravity = false;
        hand.AddComponent<BossHandFollowViveController>().target = target;
        BossHand bossHand = hand.AddComponent<BossHand>();
        bossHand.infiniteHealth = false;
        bossHand.maxHealth = 200;
        bossHand.damageResistancePercentage = 0.25f;

        Box("Fingers", target.position + new Vector3(0, 0, -1.1f), new Vector3(1, 0.4f, 0.6f), "Boss", hand.transform).GetComponent<BoxCollider>().isTrigger = true;
        CapsuleCollider grab = Obj("GrabCollider", hand.transform).AddComponent<GrabCollider>().GetComponent<CapsuleCollider>();
        grab.radius = 0.6f;
        grab.height = 1.4f;
        Obj("HandModel", hand.transform).AddComponent<Animator>();
        return hand;
    }
}
