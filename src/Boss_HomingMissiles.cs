/// <summary>
/// Only its cooldown is used (BossManager.Refresh).
/// </summary>
[System.Serializable]
public class Boss_HomingMissiles : Ability
{
}
