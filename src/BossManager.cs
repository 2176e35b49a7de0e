/*
 * Central boss singleton. At Start it finds every BossPart and BossHand and the BossBody in the
 * scene, initialises their health, damage flashing and skills, and fills the total boss health.
 * Parts report hits through TakeDamage. TakeDamage updates the health UI, the indicator and the
 * audio, and ends the game as a hero win when health reaches zero. Refresh runs on
 * EventManager.RefreshScene while the manager is enabled; it heals all parts and the boss, resets
 * hand skill cooldowns and clears grab lists. Static helpers turn vibration settings into frame
 * counts and strengths for controller haptics.
 */
using UnityEngine;

public class BossManager : Singleton<BossManager> {

    //Make sure set totalMaxHealth == sum of all parts maxHealth

    #region Variables
    [Header("Skills")]
    public Boss_Swipe swipe;
    public Boss_HomingMissiles homingMissiles;
    public Boss_ShieldBurst shieldBurst;
    public Boss_Grab grab;

    [Header("Vibration")]
    public Vibration bossHitsPlatform;
    public Vibration bossHitsHero;
    public ScalingVibration heroHitsBossHand;
    public ScalingVibration heroHitsBossPart;

    [Header("Colors")]
    public FlashColor damageFlashing;
    internal StateColors stateColors;

    [Header("Boss parts")]
    public BossPart[] bossParts;
    internal BossHand[] bossHands;
    public BossBody bossBody;
    public float totalMaxHealth = 1000f;
    [SerializeField]
    private float currentHealth = 1000f;
    public float coreBreakDamage = 100f;

    //Set values for boss colors based on his state 
    [System.Serializable]
    public class StateColors {
        public Color idleColor = Color.white;
        public Color swipeColor = Color.green;
        public Color ghostColor = Color.blue;
    }

    [System.Serializable]
    public class Vibration {
        [Tooltip("How long vibration lasts in seconds")]
        public float duration = 0.3f;
        [Tooltip("This vibration occurs when boss part takes damage.")]
        public ushort strength = 500;
        
    }

    [System.Serializable]
    public class ScalingVibration {
        [Tooltip("How long vibration lasts in seconds")]
        public float duration = 0.3f;
        [Tooltip("Basic vibration.")]
        public ushort minStrength = 500;
        [Tooltip("Vibration when maximum charge hits.")]
        public ushort maxStrength = 1000;
    }

    #endregion

    protected BossManager() {
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        //Initialize variables
        bossParts = FindObjectsOfType<BossPart>();
        bossHands = FindObjectsOfType<BossHand>();
        bossBody = FindObjectOfType<BossBody>();

        // Init needs a BossBody in the scene. The root of that body must have a direct child named
        // Camera (eye), which becomes the game manager's boss camera.
        Singleton<GameManager>.Instance.bossCameraTransform = bossBody.transform.root.FindChild("Camera (eye)");

        UpdateBossHands();
        UpdateBossParts();
        UpdateBossBody();

        bossBody.damageFlashing.Init(bossBody.gameObject);
        // Heal caps at totalMaxHealth, so this call fills health and also pushes the value to the
        // UI and audio.
        Heal(totalMaxHealth);
    }

    void OnEnable() {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled manager from reacting
        // to scene refreshes.
        EventManager.RefreshScene += Refresh;
    }
    
    void OnDisable() {
        EventManager.RefreshScene -= Refresh;
    }

    [ContextMenu("Refresh boss hp, cooldowns etc.")]
    public void Refresh() {
        foreach (BossPart part in bossParts) {
            // Part Heal caps at maxHealth, so healing by maxHealth fully restores each part.
            part.Heal(part.maxHealth);
        }
        foreach (BossHand hand in bossHands) {
            hand.swipe.Refresh();
            hand.homingMissiles.Refresh();
        }
        Heal(totalMaxHealth);
        ClearGrabColliderLists();
    }

    #region Updates
    void OnValidate()
    {
        // This only runs in play mode, because the part, hand and body references are filled by
        // Init at runtime.
        if (Application.isPlaying)
        {
            UpdateBossParts();
            UpdateBossHands();
            UpdateBossBody();
        }
    }

    void UpdateBossParts()
    {
        //Update boss parts (Health management)
        foreach (BossPart part in bossParts)
        {
            part.Init();
        }
    }

    void UpdateBossHands()
    {
        // bossHands is not serialized, so it is null until Init has run.
        if (bossHands != null)
        {
            foreach (BossHand hand in bossHands)
            {
                hand.damageFlashing.Init(hand.gameObject);
                hand.swipe.Init(hand);                                      //init skills
                hand.grab.Init(hand);                                       //init skills
            }
        }
    }

    void UpdateBossBody()
    {
        if (bossBody != null)
        {
            bossBody.damageFlashing.OnValidate(damageFlashing);
        }
    }
    #endregion

    #region Health
    public void Heal(float amount)
    {
        currentHealth += amount;
        // Example: 900 health healed by 300 is capped at 1000, and the UI gets 1.0.
        if (currentHealth > totalMaxHealth)
        {
            currentHealth = totalMaxHealth;
        }
        float healthPercentage = Mathf.Clamp(currentHealth / totalMaxHealth, 0, 1);
        Singleton<GameManager>.Instance.bossHealthUI.UpdateHealth(healthPercentage);
        Singleton<GameManager>.Instance.bossHealthIndicator.UpdateHealth(healthPercentage);
        Singleton<AudioManager>.Instance.UpdateBossHealth(healthPercentage);
    }

    public void TakeDamage(float amount)
    {
        // A boss at zero health ignores further hits, so Die is not called again until something
        // heals it.
        if (currentHealth > 0)
        {
            currentHealth -= amount;
            // The percentage is taken before health is clamped, then clamped itself. For example,
            // 50 health hit for 80 gives -30/1000, which clamps to 0.
            float healthPercentage = Mathf.Clamp(currentHealth / totalMaxHealth, 0, 1);
            if (currentHealth <= 0)
            {
                currentHealth = 0;
                Singleton<GameManager>.Instance.bossHealthUI.UpdateHealth(healthPercentage);
                Singleton<GameManager>.Instance.bossHealthIndicator.UpdateHealth(healthPercentage);
                Die();
            }
            else
            {
                Singleton<GameManager>.Instance.bossHealthUI.UpdateHealth(healthPercentage);
                Singleton<GameManager>.Instance.bossHealthIndicator.UpdateHealth(healthPercentage);
            }

            Singleton<AudioManager>.Instance.UpdateBossHealth(healthPercentage);
        }
    }
    
    public void TakeCoreDamage() {
        TakeDamage(coreBreakDamage);
    }

    public void Die()
    {
        Debug.Log("Boss dies, hero wins.");
        Singleton<GameManager>.Instance.GameOver(GameOverMenu.E_Winner.Hero);
    }
    #endregion

    internal void ClearGrabColliderLists() {
        foreach (BossHand hand in bossHands) {
            hand.grab.ClearColliderList();
        }
    }

    static internal int VibrationDuration(float timeInSeconds) {
        // Converts seconds into a frame count at the current frame rate. For example, 0.3 s at a
        // deltaTime of 1/90 gives about 27, truncated.
        return (int)(timeInSeconds * (1 / Time.deltaTime));
    }
    static internal ushort ScalingVibrationStrength(ushort minVibration, ushort maxVibration, float percentage = 0f) {

        // A charge outside 0..1 logs a warning and falls back to the minimum strength.
        if (percentage > 1f || percentage < 0f) {
            Debug.LogWarning("ERROR");
            return minVibration;
        }

        // Example: min 500, max 1000 and a charge of 0.5 give 750.
        return (ushort)Mathf.Lerp(minVibration, maxVibration, percentage);
    }
}
