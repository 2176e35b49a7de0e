using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one effect, used in turn: each play places the next copy, activates it with its
/// particle systems playing, and puts it back after effectTime.
/// </summary>
public class EffectPool : MonoBehaviour
{
    public GameObject effect;
    [Tooltip("Copies made on Awake; when all are playing, the next play restarts the oldest.")]
    public int poolSize = 5;
    [Tooltip("Seconds an effect plays before it goes back into the pool.")]
    public float effectTime = 1f;

    private List<GameObject> effects = new List<GameObject>();
    private List<float> timeLeft = new List<float>();
    private int nextEffect;

    void Awake()
    {
        for (int i = 0; i < poolSize; i++)
        {
            GameObject copy = Instantiate(effect);
            copy.transform.SetParent(transform);
            copy.SetActive(false);
            effects.Add(copy);
            timeLeft.Add(0);
        }
    }

    void Update()
    {
        for (int i = 0; i < effects.Count; i++)
        {
            if (effects[i].activeSelf)
            {
                timeLeft[i] -= Time.deltaTime;
                if (timeLeft[i] <= 0)
                {
                    effects[i].SetActive(false);
                }
            }
        }
    }

    public void PlayEffect(Vector3 position)
    {
        PlayEffect(position, effect.transform.rotation);
    }

    public void PlayEffect(Vector3 position, Quaternion rotation)
    {
        GameObject copy = effects[nextEffect];
        timeLeft[nextEffect] = effectTime;
        nextEffect = (nextEffect + 1) % effects.Count;

        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.SetActive(true);
        foreach (ParticleSystem particleSystem in copy.GetComponentsInChildren<ParticleSystem>())
        {
            particleSystem.Play();
        }
    }

    /// <summary>
    /// Plays at the hero's position, turned the way the hero faces.
    /// </summary>
    public void PlayEffect(Hero hero)
    {
        PlayEffect(hero.transform.position, hero.transform.rotation);
    }
}
