using UnityEngine;

public class BossBody : BossPart
{
    [Header("Colors")]
    public FlashColor damageFlashing;

    void Update()
    {
        // Every boss part flashes the body when hit; the flash runs here.
        damageFlashing.Update();
    }
}
