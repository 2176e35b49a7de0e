using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// The hero with its model, attack instances, bubble and aura; its dash detector, camera stand and
    /// camera, charge bar and pad axes; and its world: ground, respawn point, a breakable platform
    /// and a breakable obstacle. Below outOfBoundsHeight the hero is out of the level.
    /// </summary>
    static void BuildHero()
    {
        GameManager gameManager = GameManager.Instance;

        // The world. The ground is an obstacle, so a hero AI's fall ends on it.
        Box("Ground", new Vector3(0, -0.5f, 10), new Vector3(60, 1, 60), "Obstacle");
        Obj("RespawnPoint", null, new Vector3(0, 1, -4)).tag = "Respawn";
        Breakable(Box("Platform", new Vector3(8, 3, 4), new Vector3(6, 0.5f, 6), "Platform")).gameObject.AddComponent<Platform>();
        Breakable(Box("Obstacle", new Vector3(-8, 1.5f, 4), new Vector3(3, 3, 3), "Obstacle"));

        // Components that read others in Awake come after them; the attack instances read the hero.
        GameObject heroObject = Obj("Hero", null, new Vector3(0, 1, 0));
        heroObject.tag = "Hero";
        heroObject.layer = LayerMask.NameToLayer("HeroLayer");
        heroObject.AddComponent<Rigidbody>();
        heroObject.AddComponent<CapsuleCollider>();
        heroObject.AddComponent<Hero_AnimationController>();
        Hero hero = heroObject.AddComponent<Hero>();
        heroObject.AddComponent<Grabbable>();
        hero.outOfBoundsHeight = -20;
        hero.jump.cooldown = 0.2f;
        hero.attack.cooldown = 0.3f;
        hero.mine.cooldown = 3f;
        gameManager.hero = hero;

        GameObject model = Obj("HeroModel", heroObject.transform, new Vector3(0, 0, 0));
        GameObject body = Obj("HeroModel", model.transform, new Vector3(0, 0, 0));
        body.AddComponent<Animator>();
        body.AddComponent<SkinnedMeshRenderer>();

        hero.respawnBubble = Obj("RespawnBubble", heroObject.transform, heroObject.transform.position);
        hero.respawnBubble.AddComponent<MeshRenderer>();
        hero.respawnBubble.SetActive(false);
        hero.aura = Obj("Aura", heroObject.transform, heroObject.transform.position);
        hero.aura.AddComponent<ParticleSystem>().loop = true;
        hero.aura.SetActive(false);

        // Two ready instances, made active so they wake and join the pool, then put away. The
        // template waits inactive: a copy wakes when it is first used.
        for (int i = 0; i < 2; i++)
        {
            AttackInstance(Obj("AttackInstance", heroObject.transform)).SetActive(false);
        }
        GameObject template = Obj("AttackInstance");
        template.SetActive(false);
        hero.attack.attackInstancePrefab = AttackInstance(template);

        // The mine template: a kinematic trigger that waits for the boss.
        GameObject mine = Obj("Mine");
        mine.SetActive(false);
        mine.AddComponent<SphereCollider>().isTrigger = true;
        mine.AddComponent<Rigidbody>().isKinematic = true;
        mine.AddComponent<MeshRenderer>();
        mine.AddComponent<Hero_MineInstance>();
        hero.mine.minePrefab = mine;

        // The dash detector sits at the dash target, just above the ground; kinematic so it
        // meets static colliders.
        GameObject detector = Obj("DashDetector", null, heroObject.transform.position);
        detector.AddComponent<CapsuleCollider>().isTrigger = true;
        detector.AddComponent<Rigidbody>().isKinematic = true;
        hero.dashDetector = detector.AddComponent<Hero_DashDetector>();
        hero.dashDetector.offsetY = 0.1f;

        GameObject stand = Obj("HeroCameraStand", null, heroObject.transform.position);
        gameManager._heroCameraStand = stand.AddComponent<HeroCameraStand>();
        GameObject cameraObject = Obj("HeroCamera", stand.transform);
        cameraObject.transform.localPosition = new Vector3(0, 6, -10);
        cameraObject.transform.localRotation = Quaternion.LookRotation(new Vector3(0, -6, 10));
        cameraObject.tag = "MainCamera";
        gameManager._heroCamera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<FlipCameraX>();

        GameObject heroUI = GameObject.Find("HeroUI");
        GameObject chargeBar = Obj("HeroChargeUI", heroUI ? heroUI.transform : null);
        chargeBar.AddComponent<Image>();
        hero.attack.chargeUI = chargeBar.AddComponent<HeroChargeUI>();
        hero.dash.cooldownMeter = GameObject.Find("DashCooldownMeter").GetComponent<UI_AbilityCooldown>();

        // The pads' axes, set up as the project's input settings would have them.
        foreach (ControllerInput pad in new ControllerInput[] { InputManager.Instance.psController, InputManager.Instance.xboxController, InputManager.Instance.otherController })
        {
            foreach (string axis in new[] { pad.moveHorizontalAxis, pad.moveVerticalAxis, pad.cameraTurnAxis, pad.cameraZoomAxis })
            {
                InputScript.SetUpAxis(axis);
            }
        }
    }

    /// <summary>
    /// An attack instance laid out as Hero_AttackInstance.Awake reads it: rotation 0, pivot 0/0 with
    /// the trails at 0/0/0 (normal 0/0/0/0, charged 0/0/0/1 with its trail on child 0) and the damage
    /// trigger at 0/0/1, reaching forward from the pivot.
    /// </summary>
    static GameObject AttackInstance(GameObject instance)
    {
        GameObject rotation = Obj("AttackRotation", instance.transform);
        GameObject pivot = Obj("AttackPivot", rotation.transform);
        GameObject trails = Obj("Trails", pivot.transform);
        Obj("NormalTrail", trails.transform).AddComponent<TrailRenderer>();
        GameObject charged = Obj("ChargedTrail", trails.transform);
        Obj("Trail", charged.transform).AddComponent<TrailRenderer>();
        GameObject trigger = Obj("AttackTrigger", pivot.transform);
        trigger.transform.localPosition = new Vector3(0, 0, 0.5f);
        trigger.AddComponent<BoxCollider>().isTrigger = true;
        trigger.AddComponent<Hero_AttackInstanceTrigger>();
        instance.AddComponent<Hero_AttackInstance>();
        return instance;
    }

    /// <summary>
    /// Gives a box a Fracture and four FractureLerp quarters, waiting inactive until it breaks.
    /// </summary>
    static Fracture Breakable(GameObject whole)
    {
        for (int i = 0; i < 4; i++)
        {
            GameObject piece = Obj(whole.name + "Piece" + i, whole.transform);
            piece.SetActive(false);
            piece.transform.localPosition = new Vector3(i % 2 == 0 ? -0.25f : 0.25f, 0, i < 2 ? -0.25f : 0.25f);
            piece.transform.localScale = new Vector3(0.5f, 1, 0.5f);
            piece.AddComponent<Rigidbody>();
            piece.AddComponent<BoxCollider>();
            piece.AddComponent<MeshRenderer>().enabled = false;
            piece.AddComponent<FractureLerp>();
        }
        return whole.AddComponent<Fracture>();
    }
}
