/*
 * Creates the managers, effect and pop-up pools, audio sources, UI objects, health displays and
 * menus, and stores the health UI, indicators and menus on the GameManager. FillPools, Sound,
 * HealthBar, HealthSpheres, MenuPanel and MenuButton are helpers that each build one kind of
 * object tree under a parent and hand back the component the caller stores. The objects made here
 * exist before BuildHero runs, and BuildHero finds HeroUI and DashCooldownMeter by name.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// The managers, UI, health displays and menus. Runs first: the hero, its camera and stand
    /// (BuildHero) and the boss (BuildBoss) are wired into the GameManager later.
    /// </summary>
    static void BuildGameFlow()
    {
        GameManager gameManager = Obj("GameManager").AddComponent<GameManager>();
        Obj("InputManager").AddComponent<InputManager>().controllerType = InputManager.E_ControllerType.Keyboard;
        Obj("EventManager").AddComponent<EventManager>();
        Obj("Cooldown").AddComponent<Cooldown>();
        Obj("HashID").AddComponent<HashID>();
        Obj("DamagePopUpTest", null, new Vector3(0, 2, 6)).AddComponent<DamagePopUpTest>();
        Obj("EndTrigger").AddComponent<EndTriggerScript>();

        // Every slot of the three groups gets a pool of one particle effect.
        EffectPoolManager effects = Obj("EffectPoolManager").AddComponent<EffectPoolManager>();
        // The group travels as object and comes back cast. If a group is a value type,
        // FieldInfo.SetValue changes only the boxed copy, so without this reassignment the field
        // would keep its unset pools.
        effects.heroEffects = (EffectPoolManager.HeroEffects)FillPools(effects.heroEffects, effects.transform);
        effects.bossEffects = (EffectPoolManager.BossEffects)FillPools(effects.bossEffects, effects.transform);
        effects.worldEffects = (EffectPoolManager.WorldEffects)FillPools(effects.worldEffects, effects.transform);

        GameObject popUps = Obj("DamagePopUpPoolManager");
        // Adding a component to an inactive object defers its Awake until activation, so the pool
        // manager wakes only after popUp is set on it.
        popUps.SetActive(false);
        DamagePopUpPoolManager popUpPool = popUps.AddComponent<DamagePopUpPoolManager>();
        popUpPool.popUp = Obj("DamagePopUp", popUps.transform);
        popUpPool.popUp.AddComponent<Text>();
        popUps.SetActive(true);

        AudioManager audio = Obj("AudioManager").AddComponent<AudioManager>();
        // Only the music loops; the one-shot sounds get a clip length of 1 and the music one of
        // 120. None plays on awake.
        audio.explosion = Sound("ExplosionSound", "explosion", audio.transform, false);
        audio.heroJump = Sound("HeroJumpSound", "hero jump", audio.transform, false);
        audio.heroDash = Sound("HeroDashSound", "hero dash", audio.transform, false);
        audio.music = Sound("Music", "battle music", audio.transform, true);

        // Looked up by name in InputManager.Start: N, B and M toggle them.
        Obj("Canvas(Heros render texture)");
        Obj("Tv");
        GameObject heroUI = Obj("HeroUI");
        Obj("DashCooldownMeter", heroUI.transform).AddComponent<UI_AbilityCooldown>();

        // Hidden until the main menu closes.
        gameManager.heroHealthUI = HealthBar("HeroHealthUI", heroUI.transform);
        gameManager.bossHealthUI = HealthBar("BossHealthUI", null);
        gameManager.heroHealthIndicator = HealthSpheres("HeroHealthIndicator", new Vector3(-8, 0, 10), 4);
        gameManager.bossHealthIndicator = HealthSpheres("BossHealthIndicator", new Vector3(8, 0, 10), 4);

        GameObject menus = Obj("Menus");
        MainMenu mainMenu = MenuPanel<MainMenu>("MainMenu", menus.transform);
        MenuButton(mainMenu, "Play", mainMenu.CloseMenu);

        Menu pauseMenu = MenuPanel<Menu>("PauseMenu", menus.transform);
        MenuButton(pauseMenu, "Resume", pauseMenu.CloseMenu);
        // The pause menu is closed before the scene refresh is triggered.
        MenuButton(pauseMenu, "Restart", () =>
        {
            pauseMenu.CloseMenu();
            Singleton<EventManager>.Instance.TriggerRefreshScene();
        });

        GameOverMenu gameOverMenu = MenuPanel<GameOverMenu>("GameOverMenu", menus.transform);
        gameOverMenu.HeroWins = Obj("HeroWins", gameOverMenu.panel.transform);
        gameOverMenu.HeroLoses = Obj("HeroLoses", gameOverMenu.panel.transform);
        // The method group is bound here, at build time, to the EventManager instance returned
        // now; that object was created at the top of this method.
        MenuButton(gameOverMenu, "PlayAgain", Singleton<EventManager>.Instance.TriggerRefreshScene);

        // Opening on the main menu; Program.Status prints the active menu's name, so it reads
        // MainMenu until Play closes it.
        gameManager.activeMenu = mainMenu;
        gameManager.heroPauseMenu = pauseMenu;
        gameManager.gameOverMenu = gameOverMenu;
    }

    /// <summary>
    /// Sets every EffectPool field of a boxed pool group; the pool's Awake copies its effect, so the
    /// pool is wired while inactive.
    /// </summary>
    static object FillPools(object group, Transform parent)
    {
        // Each public field gets its own pool object, named after the field plus "Pool", with an
        // effect of the field's name beneath it.
        foreach (FieldInfo field in group.GetType().GetFields())
        {
            GameObject poolObject = Obj(field.Name + "Pool", parent);
            poolObject.SetActive(false);
            EffectPool pool = poolObject.AddComponent<EffectPool>();
            pool.effect = Obj(field.Name, poolObject.transform);
            pool.effect.AddComponent<ParticleSystem>();
            // The effect itself stays inactive, so it is only a template for the pool's copies.
            pool.effect.SetActive(false);
            poolObject.SetActive(true);
            field.SetValue(group, pool);
        }
        return group;
    }

    static AudioSource Sound(string name, string clip, Transform parent, bool loop)
    {
        AudioSource source = Obj(name, parent).AddComponent<AudioSource>();
        source.clip = new AudioClip(clip, loop ? 120f : 1f);
        source.loop = loop;
        source.playOnAwake = false;
        return source;
    }

    static HealthUI HealthBar(string name, Transform parent)
    {
        GameObject bar = Obj(name, parent);
        bar.SetActive(false);
        HealthUI healthUI = bar.AddComponent<HealthUI>();
        // The Image sits on the same object as the HealthUI, so showing or hiding the bar toggles
        // both.
        healthUI.healthBar = bar.AddComponent<Image>();
        return healthUI;
    }

    /// <summary>
    /// A column of spheres on a root object (LifeOrbFlames reads the indicator from its root). Each
    /// sphere's first child holds the "Shell" renderer with its rim colour and the flames.
    /// </summary>
    static HealthIndicator HealthSpheres(string name, Vector3 position, int count)
    {
        GameObject indicator = Obj(name, null, position);
        for (int i = 0; i < count; i++)
        {
            // Sphere i rises 1 + i above the indicator's position: for the hero's indicator at
            // (-8, 0, 10) with count 4, the spheres sit at y 1, 2, 3 and 4.
            GameObject sphere = Obj("HealthSphere" + i, indicator.transform, position + Vector3.up * (1 + i));
            GameObject orb = Obj("Orb", sphere.transform, sphere.transform.position);
            orb.AddComponent<ParticleSystem>().loop = true;
            GameObject shell = Obj("Shell", orb.transform, sphere.transform.position);
            shell.AddComponent<MeshRenderer>().material.SetColor("_RimColor", Color.cyan);
            GameObject flames = Obj("Flames", orb.transform, sphere.transform.position);
            flames.AddComponent<ParticleSystem>().loop = true;
            flames.AddComponent<LifeOrbFlames>();
        }
        // Added last, on an active object, so its Awake runs with all spheres already in place.
        return indicator.AddComponent<HealthIndicator>();
    }

    static T MenuPanel<T>(string name, Transform parent) where T : Menu
    {
        GameObject menuObject = Obj(name, parent);
        T menu = menuObject.AddComponent<T>();
        menu.panel = Obj(name + "Panel", menuObject.transform);
        // Starts empty so that MenuButton can grow the array one button at a time.
        menu.buttons = new Button[0];
        return menu;
    }

    static void MenuButton(Menu menu, string name, UnityEngine.Events.UnityAction onClick)
    {
        Button button = Obj(name, menu.panel.transform).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        // The array is copied into one a slot longer, so buttons keep the order they were added
        // in: the pause menu holds Resume at 0 and Restart at 1.
        Button[] buttons = new Button[menu.buttons.Length + 1];
        menu.buttons.CopyTo(buttons, 0);
        buttons[menu.buttons.Length] = button;
        menu.buttons = buttons;
    }
}
