using UnityEngine;

[System.Serializable]
public class Boss_ShieldBurst : Ability
{
    [Tooltip("Hidden until used; enabling it starts its grow-and-burst.")]
    public SpellBallScript spellBall;

    /// <summary>
    /// Off cooldown, sets the spell ball off at the boss's body and starts the cooldown.
    /// </summary>
    public void Use()
    {
        if (!isOnCooldown)
        {
            spellBall.transform.position = Singleton<BossManager>.Instance.bossBody.transform.position;
            spellBall.gameObject.SetActive(true);
            StartCooldown();
        }
    }
}
