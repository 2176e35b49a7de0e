using UnityEngine;

/// <summary>
/// Holds the scene's shared references (hero, cameras, health displays, menus) and the hero's
/// game state, and ends the match.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Menu sends the hero's input to the active menu, Gameplay to the hero.
    /// </summary>
    public enum E_State
    {
        Menu,
        Gameplay
    }

    protected GameManager() { }

    [Header("Hero")]
    public Hero hero;
    public Camera _heroCamera;
    public HeroCameraStand _heroCameraStand;
    public bool heroMirrorMode;
    public E_State heroGamestate;

    [Header("Boss")]
    public Transform bossCameraTransform;
    public bool useExperimentalScripts;

    [Header("UI")]
    public HealthUI heroHealthUI;
    public HealthUI bossHealthUI;
    public HealthIndicator heroHealthIndicator;
    public HealthIndicator bossHealthIndicator;

    [Header("Menus")]
    [Tooltip("The menu open at the start.")]
    public Menu activeMenu;
    public Menu heroPauseMenu;
    public GameOverMenu gameOverMenu;

    void Start()
    {
        // The boss's spheres pop with the boss effect and their flames look at the boss's camera.
        bossHealthIndicator.isBoss = true;
    }

    void OnEnable()
    {
        EventManager.GameEnd += EndGame;
    }

    void OnDisable()
    {
        EventManager.GameEnd -= EndGame;
    }

    public void GameOver(GameOverMenu.E_Winner winner)
    {
        gameOverMenu.OpenMenu(winner);
    }

    void EndGame()
    {
        Application.Quit();
    }
}
