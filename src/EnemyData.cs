/// <summary>
/// Stats of one enemy type, built by EnemyStats.GetCharacterData. Every value is an encrypted
/// string; dataPoint is what a kill pays.
/// </summary>
public class EnemyData
{
    public string dataMaxHP;
    public string dataAttackDamage;
    public string dataArrowDamage;
    public string dataAttackdelayTime;
    public string dataPoint;
}
