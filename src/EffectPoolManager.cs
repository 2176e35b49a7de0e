/*
 * Groups effect pools set in the Unity inspector into hero, boss and world structs on a
 * Singleton-derived manager, so other code reaches a pool through a field path such as
 * heroEffects.dash. No logic runs here; every pool reference comes from scene or prefab data.
 */
using System;
using UnityEngine;

public class EffectPoolManager : Singleton<EffectPoolManager>
{
    /// <summary>
    /// Protected, so code outside this class and its subclasses cannot create an instance with new.
    /// </summary>
    protected EffectPoolManager() { }

    /// <summary>
    /// Serializable lets Unity show and save these fields in the inspector; each Header labels the
    /// fields below it.
    /// </summary>
    [Serializable]
    public struct HeroEffects
    {
        [Header("Jump")]
        public EffectPool jump;
        public EffectPool doubleJump;

        [Header("Attack")]
        public EffectPool attackHit;

        [Header("Dash")]
        public EffectPool dash;

        [Header("Dive")]
        public EffectPool diveStart;
        public EffectPool diveLanding;

        [Header("Charge")]
        public EffectPool chargeFullFlash;
        public EffectPool chargeBlast;

        [Header("Mine")]
        public EffectPool mineSpawn;
        public EffectPool mineTrigger;

        [Header("Misc.")]
        public EffectPool footstep;
        public EffectPool outOfBoundsExplosion;
        public EffectPool respawn;
    }
    public HeroEffects heroEffects;

    [Serializable]
    public struct BossEffects
    {
        [Header("Hand")]
        public EffectPool handSwingHit;

        [Header("Homing Missiles")]
        public EffectPool homingMissileExplosion;
    }
    public BossEffects bossEffects;

    [Serializable]
    public struct WorldEffects
    {
        [Header("HealthIndicators")]
        public EffectPool HeroHealthSpherePop;
        public EffectPool BossHealthSpherePop;

        [Header("Platforms")]
        public EffectPool platformBreak;
    }
    public WorldEffects worldEffects;
}
