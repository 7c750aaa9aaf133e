/*
 * Builds one in-game skill button on Start and passes keypad shortcuts to SkillManager.
 * ButtonNumber 0 reads the left slot and any other value reads the right slot. The slot index
 * comes from SkillManager when it is not -1, otherwise from the stored CharacterItem value. A
 * stored empty slot disables the collider and shows the Empty placeholder. A filled slot
 * instantiates skills[index] as a child and wires its "clip" sprite into the progress bar.
 */
using UnityEngine;

public class SkillButton : MonoBehaviour
{
    public int ButtonNumber;
    public GameObject[] skills;
    public UIProgressBar pgb_Skill;

    public UILabel skill_level;
    public GameObject Empty;

    /// <summary>
    /// This array is indexed by the same slot index as skills, so both arrays must list skill types
    /// in the same order. Its entries go to SkillDataStats.GetSkillLevel in this transformed form.
    /// </summary>
    string[] sSkillType = new string[] { "Bat".Encryption(), "Bomb".Encryption(), "Item".Encryption(), "Coin".Encryption(), "Bell".Encryption(), "Interrupt".Encryption(), "Claymore".Encryption(),"Shotgun".Encryption(),"Gun".Encryption() };

    void Start()
    {
        if (ButtonNumber == 0)
        {
            int iSelect = 0;
            if (MonoSingleton<SkillManager>.inst.left == -1)
            {
                // This check is only reached when SkillManager has no selection. The stored value
                // is compared in its Encryption form, where "-1" marks an empty slot.
                if (CharacterItem.GetSkillLeft() == "-1".Encryption())
                {
                    GetComponent<BoxCollider>().enabled = false;
                    GameObject emptySkill = (GameObject)Instantiate(Empty, Vector3.zero, Quaternion.identity);
                    emptySkill.transform.parent = transform;
                    emptySkill.transform.localPosition = Vector2.zero;
                    emptySkill.transform.localScale = Vector2.one;
                    skill_level.text = string.Empty;
                    return;
                }
                else
                {
                    iSelect = int.Parse(CharacterItem.GetSkillLeft().Descryption());
                }
            }
            else
            {
                iSelect = MonoSingleton<SkillManager>.inst.left;
            }
            // iSelect indexes both skills and sSkillType here, so it must lie within both arrays.
            GameObject go = (GameObject)Instantiate(skills[iSelect], Vector3.zero, Quaternion.identity);
            go.transform.parent = transform;
            go.transform.localPosition = Vector2.zero;
            go.transform.localScale = Vector2.one;
            go.name = "skill";
            // The skill prefab needs a child named "clip" carrying a UISprite for this lookup to
            // succeed.
            pgb_Skill.foregroundWidget = go.transform.Find("clip").GetComponent<UISprite>();
            // One is added to the stored level for display, so a stored "0" shows as "Lv.1".
            skill_level.text = "Lv." + (int.Parse(SkillDataStats.GetSkillLevel(sSkillType[iSelect]).Descryption()) + 1).ToString();
        }
        else
        {
            int iSelect = 0;
            if (MonoSingleton<SkillManager>.inst.right == -1)
            {
                if (CharacterItem.GetSkillRight() == "-1".Encryption())
                {
                    GetComponent<BoxCollider>().enabled = false;
                    GameObject emptySkill = (GameObject)Instantiate(Empty, Vector3.zero, Quaternion.identity);
                    emptySkill.transform.parent = transform;
                    emptySkill.transform.localPosition = Vector2.zero;
                    emptySkill.transform.localScale = Vector2.one;
                    skill_level.text = string.Empty;
                    return;
                }
                else
                {
                    iSelect = int.Parse(CharacterItem.GetSkillRight().Descryption());
                }
            }
            else
            {
                iSelect = MonoSingleton<SkillManager>.inst.right;
            }
            GameObject go = (GameObject)Instantiate(skills[iSelect], Vector3.zero, Quaternion.identity);
            go.transform.parent = transform;
            go.transform.localPosition = Vector2.zero;
            go.transform.localScale = Vector2.one;
            go.name = "skill";
            pgb_Skill.foregroundWidget = go.transform.Find("clip").GetComponent<UISprite>();
            skill_level.text = "Lv." + (int.Parse(SkillDataStats.GetSkillLevel(sSkillType[iSelect]).Descryption()) + 1).ToString();
        }
    }

    void Update()
    {
        if (ButtonNumber == 0)
        {
            // Only the left button drives the tutorial hand: state 13 turns it on, 15 turns it
            // off, and other states leave it as it is. It needs a child named "Hand".
            if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 13)
            {
                transform.Find("Hand").gameObject.SetActive(true);
            }
            else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 15)
            {
                transform.Find("Hand").gameObject.SetActive(false);
            }
        }

        // Keypad 1 and 2 fire the left and right skills through SkillManager, passing this
        // button's GameObject.
        if ( Input.GetKeyDown(KeyCode.Keypad1) && ButtonNumber == 0)
        {
            MonoSingleton<SkillManager>.inst.Skill_0(gameObject);
        }
        if (Input.GetKeyDown(KeyCode.Keypad2) && ButtonNumber == 1)
        {
            MonoSingleton<SkillManager>.inst.Skill_1(gameObject);
        }
    }
}
