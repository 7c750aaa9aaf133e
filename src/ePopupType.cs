/// <summary>
/// Shop popup kinds. A skill entry opens the popup of its skill index + 10, so skill "3" is SKILL_3.
/// </summary>
public enum ePopupType
{
    SKILL_0 = 10,
    SKILL_1,
    SKILL_2,
    SKILL_3,
    SKILL_4,
    SKILL_5,
    SKILL_6,
    SKILL_7,
    SKILL_8,
}
