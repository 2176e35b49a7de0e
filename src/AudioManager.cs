/*
 * Each sound call moves that sound's own AudioSource to the given spot and plays it, so a second
 * call before the clip ends moves and restarts it. The music starts once in Start, and after that
 * only its pitch changes.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds and music on its AudioSources.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    protected AudioManager() { }

    [Header("Sounds")]
    public AudioSource explosion;
    public AudioSource heroJump;
    public AudioSource heroDash;

    [Header("Music")]
    public AudioSource music;
    [Tooltip("Music pitch as the boss's health runs out; at full health it plays at 1.")]
    public float lowBossHealthPitch = 1.3f;

    void Start()
    {
        music.Play();
    }

    public void PlayExplosionSound(Vector3 position)
    {
        PlayAt(explosion, position);
    }

    public void HeroJump(GameObject hero)
    {
        PlayAt(heroJump, hero.transform.position);
    }

    public void HeroDash(GameObject hero)
    {
        PlayAt(heroDash, hero.transform.position);
    }

    /// <summary>
    /// The music speeds up as the boss's health falls.
    /// </summary>
    public void UpdateBossHealth(float healthPercentage)
    {
        // Lerp clamps the percentage to 0..1, so at 1 the pitch is 1 and at 0 it is
        // lowBossHealthPitch; at 0.5 with the default 1.3, the pitch is 1.15.
        music.pitch = Mathf.Lerp(lowBossHealthPitch, 1f, healthPercentage);
    }

    private void PlayAt(AudioSource source, Vector3 position)
    {
        source.transform.position = position;
        source.Play();
    }
}
