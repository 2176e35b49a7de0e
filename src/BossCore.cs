/// <summary>
/// When this part breaks, the boss's total health loses coreBreakDamage.
/// </summary>
public class BossCore : BossPart
{
    internal override void OnBreak()
    {
        Singleton<BossManager>.Instance.TakeCoreDamage();
    }
}
