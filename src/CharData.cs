/// <summary>
/// Stats of one unit at one level, built by CharacterStats.GetCharacterData. Every value is an
/// encrypted string.
/// </summary>
public class CharData
{
    public string dataLevel;
    public string dataMaxHP;
    public string dataAttackDamage;
    public string dataArrowDamage;
    public string dataAttackdelayTime;
    public string dataShotdelayTime;
    public string dataPrice;
}
