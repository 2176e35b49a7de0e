/*
 * The whole scene is driven through Sim.Start and input tokens, then the GameManager singleton's
 * menus, states and UI are read, along with the boss health bar and spheres, the music pitch and
 * printed log lines. Cases that need play first confirm the main menu with Space, and empty frames
 * sit between presses so that each key counts as a new press. Boss damage goes straight through
 * BossManager.Instance.TakeDamage, and in these cases the bar drops 0.1 per 100 damage.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Game flow and UI: menus, game over, toggles, test keys, health displays, pools, cooldowns.</summary>
public class GameFlowTests
{
    static GameManager GM { get { return GameManager.Instance; } }

    static void StartInGameplay()
    {
        Sim.Start();
        // Space confirms the main menu; the empty frame after it releases the key.
        Sim.Run(1, "Space");
        Sim.Run(1);
    }


    /// <summary>The shell of the sphere'th sphere from the top (the scene builds them bottom up).</summary>
    static Renderer Shell(HealthIndicator indicator, int sphere)
    {
        // Index childCount - 1 - sphere maps 0 to the last child. The Shell sits under each
        // sphere's first child, and its _RimColor is black once that sphere is emptied.
        return indicator.transform.GetChild(indicator.transform.childCount - 1 - sphere).GetChild(0).Find("Shell").GetComponent<Renderer>();
    }

    /// <summary>
    /// After two frames the main menu is open, the state is Menu and the hero health UI is hidden.
    /// One Space frame closes the menu, switches to Gameplay, shows both health UIs and removes
    /// MainMenuPanel, and that same Space must not make the hero jump.
    /// </summary>
    [Fact]
    public void MainMenuOpenAtStartConfirmsIntoGameplayAndShowsHealthUIs()
    {
        Sim.Start();
        Sim.Run(2);
        Assert.IsType<MainMenu>(GM.activeMenu);
        Assert.Equal(GameManager.E_State.Menu, GM.heroGamestate);
        Assert.False(GM.heroHealthUI.gameObject.activeSelf);
        Sim.Run(1, "Space");
        Assert.Null(GM.activeMenu);
        Assert.NotEqual(Hero.E_State.Jumping, GM.hero.currentState);
        Assert.Equal(GameManager.E_State.Gameplay, GM.heroGamestate);
        Assert.True(GM.heroHealthUI.gameObject.activeSelf && GM.bossHealthUI.gameObject.activeSelf);
        Assert.False(GameObject.Find("MainMenuPanel"));
    }

    [Fact]
    public void PauseMenuOpensClosesNavigatesAndGoesBack()
    {
        StartInGameplay();
        // Damage first, so the final fill of 0.9 shows that Resume kept the state; Restart would
        // put it back to 1.
        BossManager.Instance.TakeDamage(100);
        Sim.Run(1, "P");
        Assert.Same(GM.heroPauseMenu, GM.activeMenu);
        Assert.True(GM.heroPauseMenu.panel.activeSelf);
        // An empty frame between the two P presses so the second counts as a new press.
        Sim.Run(1);
        Sim.Run(1, "P");
        Assert.Null(GM.activeMenu);
        Assert.False(GM.heroPauseMenu.panel.activeSelf);

        // A goes back out of the pause menu.
        Sim.Run(1, "P"); Sim.Run(1); Sim.Run(1, "A");
        Assert.Equal(GameManager.E_State.Gameplay, GM.heroGamestate);

        // S selects Restart, S again wraps to Resume, and Space confirms Resume.
        Sim.Run(1); Sim.Run(1, "P"); Sim.Run(1); Sim.Run(1, "S"); Sim.Run(1); Sim.Run(1, "S"); Sim.Run(1);
        // The log line shows the selection passed through Restart before the second S wrapped back
        // to Resume.
        Assert.True(Sim.Printed("ui: Restart selected"));
        Sim.Run(1, "Space");
        Assert.Null(GM.activeMenu);
        Assert.Equal(0.9f, GM.bossHealthUI.healthBar.fillAmount, 3);
    }

    /// <summary>
    /// 400 damage leaves 0.6 and empties the top sphere. Restart restores the fill to 1, the music
    /// pitch to 1 and the rim to cyan. It closes every menu, stays in Gameplay and does not bring
    /// the main menu back.
    /// </summary>
    [Fact]
    public void RestartRefreshesTheSceneAndClosesTheMenus()
    {
        StartInGameplay();
        BossManager.Instance.TakeDamage(400);
        Assert.Equal(0.6f, GM.bossHealthUI.healthBar.fillAmount, 3);
        Assert.Equal(Color.black, Shell(GM.bossHealthIndicator, 0).material.GetColor("_RimColor"));

        // W from the first button wraps to the last: Restart.
        Sim.Run(1, "P"); Sim.Run(1); Sim.Run(1, "W"); Sim.Run(1); Sim.Run(1, "Space");
        Assert.Equal(1f, GM.bossHealthUI.healthBar.fillAmount);
        Assert.Equal(1f, AudioManager.Instance.music.pitch);
        Assert.Equal(Color.cyan, Shell(GM.bossHealthIndicator, 0).material.GetColor("_RimColor"));
        Assert.Null(GM.activeMenu);
        Assert.Equal(GameManager.E_State.Gameplay, GM.heroGamestate);
        Assert.False(GameObject.Find("MainMenu"));
    }

    /// <summary>
    /// P during the main menu leaves it open; in play P opens the pause menu. Damage equal to
    /// maxHealth swaps the pause menu for the game-over menu and hides the pause panel, and P then
    /// leaves the game-over menu in place.
    /// </summary>
    [Fact]
    public void PKeepsTheMainAndGameOverMenusButAGameOverReplacesThePause()
    {
        Sim.Start();
        Sim.Run(2);
        Sim.Run(1, "P");
        Assert.IsType<MainMenu>(GM.activeMenu);
        Sim.Run(1); Sim.Run(1, "Space");
        Sim.Run(1); Sim.Run(1, "P");
        Assert.Same(GM.heroPauseMenu, GM.activeMenu);
        GM.hero.TakeDamage(GM.hero.maxHealth);
        Assert.Same(GM.gameOverMenu, GM.activeMenu);
        Assert.False(GM.heroPauseMenu.panel.activeSelf);
        Sim.Run(1); Sim.Run(1, "P");
        Assert.Same(GM.gameOverMenu, GM.activeMenu);
    }

    /// <summary>
    /// Runs once per winner. The matching banner is found and the other is not, since
    /// GameObject.Find reaches only active objects. Damage comes first so that the fill back at 1
    /// after Space shows that play again restarted.
    /// </summary>
    [Theory]
    [InlineData(GameOverMenu.E_Winner.Hero, "HeroWins", "HeroLoses")]
    [InlineData(GameOverMenu.E_Winner.Boss, "HeroLoses", "HeroWins")]
    public void GameOverShowsTheWinnersBannerAndPlayAgainRefreshes(GameOverMenu.E_Winner winner, string shown, string hidden)
    {
        StartInGameplay();
        BossManager.Instance.TakeDamage(300);
        GM.GameOver(winner);
        Assert.Same(GM.gameOverMenu, GM.activeMenu);
        Assert.True(GameObject.Find(shown));
        Assert.False(GameObject.Find(hidden));

        // A (back) does nothing on the game-over menu.
        Sim.Run(1, "A");
        Assert.Same(GM.gameOverMenu, GM.activeMenu);
        Sim.Run(1); Sim.Run(1, "Space");
        Assert.Null(GM.activeMenu);
        Assert.False(GM.gameOverMenu.HeroWins.activeSelf || GM.gameOverMenu.HeroLoses.activeSelf);
        Assert.Equal(1f, GM.bossHealthUI.healthBar.fillAmount);
    }

    /// <summary>
    /// Damage equal to totalMaxHealth empties the bar to 0 and opens the game-over menu with the
    /// hero winning, without running a frame.
    /// </summary>
    [Fact]
    public void BossDeathOpensTheGameOverMenuWithTheHeroWinning()
    {
        StartInGameplay();
        BossManager.Instance.TakeDamage(BossManager.Instance.totalMaxHealth);
        Assert.Same(GM.gameOverMenu, GM.activeMenu);
        Assert.True(GM.gameOverMenu.HeroWins.activeSelf);
        Assert.Equal(0f, GM.bossHealthUI.healthBar.fillAmount);
    }

    [Fact]
    public void NAndBToggleTheHeroCanvasAndHeroUIAndMTogglesTheTv()
    {
        Sim.Start();
        // These are found right after Start, while they are active, because GameObject.Find cannot
        // reach them once hidden.
        GameObject canvas = GameObject.Find("Canvas(Heros render texture)");
        GameObject heroUI = GameObject.Find("HeroUI");
        GameObject tv = GameObject.Find("Tv");
        Sim.Run(1, "Space");
        Sim.Run(1);
        Assert.False(tv.activeSelf);

        // N hides the canvas and the hero UI together; pressed again it shows both. B toggles only
        // the hero UI, and M toggles the Tv, with an empty frame between the M presses.
        Sim.Run(1, "N");
        Assert.False(canvas.activeSelf || heroUI.activeSelf);
        Sim.Run(1, "B");
        Assert.True(heroUI.activeSelf);
        Sim.Run(1, "N");
        Assert.True(canvas.activeSelf && heroUI.activeSelf);
        Sim.Run(1, "B");
        Assert.False(heroUI.activeSelf);

        Sim.Run(1, "M");
        Assert.True(tv.activeSelf);
        Sim.Run(1); Sim.Run(1, "M");
        Assert.False(tv.activeSelf);
    }

    [Fact]
    public void TShowsAPopUpOfFiveThatRisesAndHidesAndEndsTheGame()
    {
        StartInGameplay();
        // T shows a pooled pop-up reading 5 at (0, 2, 6) and sets Loop.quit in the same frame.
        Sim.Run(1, "T");
        Assert.True(Sim.Printed("ui: DamagePopUp(Clone) shows 5 at (0.0, 2.0, 6.0)"));
        Assert.True(Loop.quit);

        Text popUp = DamagePopUpPoolManager.Instance.GetComponentsInChildren<Text>().First(t => t.text == "5");
        float y = popUp.transform.position.y;
        // The quit flag is cleared before running on. Within 10 frames the pop-up has risen, and
        // 50 frames later it is hidden.
        Loop.quit = false;
        Sim.Run(10);
        Assert.True(popUp.transform.position.y > y);
        Sim.Run(50);
        Assert.False(popUp.gameObject.activeSelf);
    }

    /// <summary>
    /// 200 damage leaves 0.8 with the top sphere still lit, no pop, and a music pitch already above
    /// 1. 100 more empties the top sphere only, plays the boss pop at (8, 4, 10) but not the hero
    /// pop, and raises the pitch further.
    /// </summary>
    [Fact]
    public void BossDamageEmptiesOneSpherePerSlicePopsItAndSpeedsTheMusic()
    {
        StartInGameplay();
        Assert.True(Sim.Printed("audio: Music plays battle music"));
        BossManager.Instance.TakeDamage(200);
        Assert.Equal(0.8f, GM.bossHealthUI.healthBar.fillAmount, 3);
        Assert.NotEqual(Color.black, Shell(GM.bossHealthIndicator, 0).material.GetColor("_RimColor"));
        Assert.False(Sim.Printed("BossHealthSpherePop"));
        float pitch = AudioManager.Instance.music.pitch;
        Assert.True(pitch > 1f);

        BossManager.Instance.TakeDamage(100);
        Assert.Equal(Color.black, Shell(GM.bossHealthIndicator, 0).material.GetColor("_RimColor"));
        Assert.NotEqual(Color.black, Shell(GM.bossHealthIndicator, 1).material.GetColor("_RimColor"));
        Assert.True(Sim.Printed("particles: BossHealthSpherePop(Clone) play at (8.0, 4.0, 10.0)"));
        Assert.False(Sim.Printed("HeroHealthSpherePop"));
        Assert.True(AudioManager.Instance.music.pitch > pitch);
    }

    /// <summary>
    /// After two frames in play, each life orb's Flames points at its own side's camera, within
    /// about 8° (a dot product above 0.99).
    /// </summary>
    [Fact]
    public void LifeOrbFlamesLookAtTheirOwnersCamera()
    {
        StartInGameplay();
        Sim.Run(2);
        Transform bossFlames = GM.bossHealthIndicator.transform.GetChild(0).GetChild(0).Find("Flames");
        Transform heroFlames = GM.heroHealthIndicator.transform.GetChild(0).GetChild(0).Find("Flames");
        Vector3 toBoss = (GM.bossCameraTransform.position - bossFlames.position).normalized;
        Vector3 toHero = (GM._heroCamera.transform.position - heroFlames.position).normalized;
        Assert.True(Vector3.Dot(bossFlames.forward, toBoss) > 0.99f);
        Assert.True(Vector3.Dot(heroFlames.forward, toHero) > 0.99f);
    }

    /// <summary>
    /// Setting heroMirrorMode and running one frame is enough. The hero camera's projection then
    /// has a negative m00, mirroring the image left to right, and FlipCameraX reports mirrored.
    /// </summary>
    [Fact]
    public void MirrorModeFlipsTheHeroCamera()
    {
        Sim.Start();
        GM.heroMirrorMode = true;
        Sim.Run(1);
        Assert.True(GM._heroCamera.projectionMatrix.m00 < 0);
        Assert.True(GM._heroCamera.GetComponent<FlipCameraX>().mirrored);
    }

    /// <summary>
    /// Plays poolSize + 1 effects at x = 0, 1, 2 and so on. Each time it finds the copy that moved
    /// to that point, skipping the template. The last play reuses the first copy, so copies are
    /// reused oldest first.
    /// </summary>
    [Fact]
    public void EffectPoolsPlayInTurnAndPutEffectsBackAfterTheirTime()
    {
        StartInGameplay();
        EffectPool pool = EffectPoolManager.Instance.heroEffects.respawn;
        Transform[] copies = Enumerable.Range(0, pool.poolSize + 1).Select(i =>
        {
            pool.PlayEffect(new Vector3(i, 0, 0));
            return pool.GetComponentsInChildren<ParticleSystem>().Where(p => p.gameObject != pool.effect)
                .Select(p => p.transform).First(t => t.position == new Vector3(i, 0, 0));
        }).ToArray();
        // One more play than copies restarts the oldest.
        Assert.Same(copies[0], copies[pool.poolSize]);
        // Frames needed: effectTime divided by the frame time, truncated, plus one to cover the
        // remainder.
        Sim.Run((int)(pool.effectTime / Time.deltaTime) + 1);
        Assert.DoesNotContain(copies, c => c.gameObject.activeSelf);
    }

    /// <summary>
    /// Cooldown 0.2 s after a 0.1 s delay. The meter starts at 0 and is about half after 5 frames
    /// (0.1 s), so a frame is 0.02 s. At 12 frames (0.24 s) the meter is full but the ability is
    /// still waiting; at 16 frames (0.32 s), past 0.1 + 0.2, it is ready.
    /// </summary>
    [Fact]
    public void CooldownWaitsDelayPlusCooldownAndTheMeterRefills()
    {
        StartInGameplay();
        UI_AbilityCooldown meter = Object.FindObjectOfType<UI_AbilityCooldown>();
        Ability ability = new Ability { cooldown = 0.2f, cooldownMeter = meter };
        ability.StartCooldown(0.1f);
        Assert.True(ability.isOnCooldown);
        Assert.Equal(0f, meter.GetComponent<Image>().fillAmount);
        Sim.Run(5);
        Assert.InRange(meter.GetComponent<Image>().fillAmount, 0.4f, 0.6f);
        // The meter shows the cooldown alone; the ability also waits the delay.
        Sim.Run(7);
        Assert.Equal(1f, meter.GetComponent<Image>().fillAmount);
        Assert.True(ability.isOnCooldown);
        Sim.Run(4);
        Assert.False(ability.isOnCooldown);
    }
}
