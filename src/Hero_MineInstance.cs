using UnityEngine;

/// <summary>
/// A dropped mine; the first "Boss" collider touching it sets it off.
/// </summary>
[RequireComponent(typeof(Explode))]
public class Hero_MineInstance : MonoBehaviour
{
    public float explosionPower = 800;
    public float explosionRadius = 6;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagManager.boss))
        {
            GetComponent<Explode>().Explosion(explosionPower, explosionRadius, transform.position);
            Singleton<EffectPoolManager>.Instance.heroEffects.mineTrigger.PlayEffect(transform.position);
            Destroy(gameObject);
        }
    }
}
