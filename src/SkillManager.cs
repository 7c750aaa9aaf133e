/*
 * Drives the two skill buttons. Start hides every skill object and fills selectedSkills with the
 * left skill and then the right one, taken from the inspector indices or from saved equipment.
 * When a button's progress bar is full, Skill_0 or Skill_1 fires the skill and starts
 * GaugeFillStart, which refills the bar over the skill's cooldown. When the bar is not full, they
 * instead spend one Cross_ItemManager item of the saved skill type to fire at once, using the
 * skills_copy prefab when one exists. GaugeFillStart advances only while gameState is game, and it
 * ends with a sound and a particle burst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillManager : MonoSingleton<SkillManager>
{
    /// <summary>
    /// Pairs a button's progress bar with its cooldown in seconds. It is passed by value, but pgb
    /// is a reference, so writes through it reach the real bar.
    /// </summary>
    public struct gaugeData
    {
        public UIProgressBar pgb;

        public float time;
    }

    public SkillData[] skills;
    /// <summary>
    /// Indexed by the saved skill number. A null entry makes the selected skill itself fire when an
    /// item is spent.
    /// </summary>
    public SkillData[] skills_copy;
    public GameObject test;
    private List<SkillData> selectedSkills = new List<SkillData>();
    public int left = -1;
    public int right = -1;

    void Start()
    {
        // Every skill object starts hidden. Only SkillOn on a selected skill or a copy acts
        // afterwards.
        for (int i = 0; i < skills.Length; i++)
        {
            skills[i].gameObject.SetActive(false);
        }

        // left and right at -1 mean the slot is read from the saved equipment. Another value picks
        // skills[index] directly. A stored "-1" leaves that slot empty (null on the left), so the
        // right skill stays at index 1.
        if (left == -1)
        {   
            if(CharacterItem.GetSkillLeft() != "-1".Encryption())
                selectedSkills.Add(skills[int.Parse(CharacterItem.GetSkillLeft().Descryption())]);
            else
                selectedSkills.Add(null);
        }
        else
        {
            selectedSkills.Add(skills[left]);
        }

        if (right == -1)
        {
            if(CharacterItem.GetSkillRight() != "-1".Encryption())
                selectedSkills.Add(skills[int.Parse(CharacterItem.GetSkillRight().Descryption())]);
        }
        else
        {
            selectedSkills.Add(skills[right]);
        }
    }

    public void Skill_0(GameObject item)
    {
        // On stage "0", the left button does nothing before tutorial state 13. A press at state 13
        // advances the tutorial to 14 below.
        if (MonoSingleton<GameDataManager>.inst.Tutorial_State < 13 &&
            MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "0")
        {
            return;
        }
        
        gaugeData aData = new gaugeData();
        Debug.Log("item. name ? : "+ item.name);
        aData.pgb = item.GetComponent<UIProgressBar>();
        // InvariantCulture makes "2.5" read as 2.5 seconds whatever the device locale.
        aData.time = float.Parse(selectedSkills[0].mData.cooldown.Descryption(), System.Globalization.CultureInfo.InvariantCulture);

        // A full bar means the skill is ready. If SkillOn returns false, the bar stays full and no
        // refill starts.
        if (aData.pgb.value == 1f)
        {
            if (selectedSkills[0].SkillOn())
            {
                aData.pgb.value = 0f;

                base.StartCoroutine("GaugeFillStart", aData);
            }
        }
        else
        {
            Debug.Log(" (Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillLeft().Descryption())) : "+(Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillLeft().Descryption()));
            // The item type and the skills_copy index both come from the saved left skill, not
            // from the left field.
            if (Cross_ItemManager.CheckItem((Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillLeft().Descryption())) > 0)
            {
               
                if (skills_copy[int.Parse(CharacterItem.GetSkillLeft().Descryption())] == null)
                {
                     selectedSkills[0].SkillOn();
                }
                else
                {
                    // The instantiated copy fires in place of selectedSkills[0].
                    GameObject copy = Instantiate(skills_copy[int.Parse(CharacterItem.GetSkillLeft().Descryption())].gameObject);
                    copy.GetComponent<SkillData>().SkillOn();
                }

                Cross_ItemManager.UseItem((Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillLeft().Descryption()));

                // The fill that is already running (its cooldown look is on) starts again from 0;
                // a second one beside it would fill the gauge twice as fast.
                aData.pgb.value = 0f;
                if (!aData.pgb.transform.Find("skill").GetComponent<Cross_DirectItemCheck>().isCoolDown)
                    base.StartCoroutine("GaugeFillStart", aData);
            }
        }

        if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 13)
        {
            MonoSingleton<GameDataManager>.inst.Tutorial_State = 14;
        }
    }

    /// <summary>
    /// Does the same as Skill_0 for the right slot, with no tutorial gate and no tutorial step.
    /// </summary>
    public void Skill_1(GameObject item)
    {
        gaugeData aData = new gaugeData();
        aData.pgb = item.GetComponent<UIProgressBar>();
        aData.time = float.Parse(selectedSkills[1].mData.cooldown.Descryption(), System.Globalization.CultureInfo.InvariantCulture);

        if (aData.pgb.value == 1f)
        {
            if (selectedSkills[1].SkillOn())
            {
                aData.pgb.value = 0f;

                base.StartCoroutine("GaugeFillStart", aData);
            }
        }
        else
        {
            Debug.Log(" (Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillRight().Descryption())) : "+(Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillRight().Descryption()));
            if (Cross_ItemManager.CheckItem(
                    (Cross_ItemManager.ItemType) int.Parse(CharacterItem.GetSkillRight().Descryption())) > 0)
            {
                if (skills_copy[int.Parse(CharacterItem.GetSkillRight().Descryption())] == null)
                {
                    selectedSkills[1].SkillOn();
                }
                else
                {
                    GameObject copy =
                        Instantiate(skills_copy[int.Parse(CharacterItem.GetSkillRight().Descryption())].gameObject);
                    copy.GetComponent<SkillData>().SkillOn();
                }

                Cross_ItemManager.UseItem(
                    (Cross_ItemManager.ItemType) int.Parse(CharacterItem.GetSkillRight().Descryption()));

                aData.pgb.value = 0f;
                if (!aData.pgb.transform.Find("skill").GetComponent<Cross_DirectItemCheck>().isCoolDown)
                    base.StartCoroutine("GaugeFillStart", aData);
            }
        }
    }

    /// <summary>
    /// Each frame in the game state adds deltaTime / time. Because deltaTime follows timeScale, a 5
    /// s cooldown fills in about 5 s of game time, which is about 3.8 s real time at timeScale 1.3.
    /// It does not fill while paused.
    /// </summary>
    private IEnumerator GaugeFillStart(gaugeData data)
    {
        // CoolDownStart here and CoolDownTimeEnd at the end bracket the cooldown state of the
        // button's Cross_DirectItemCheck. The item path reads that state through isCoolDown.
        data.pgb.transform.Find ("skill").GetComponent<Cross_DirectItemCheck> ().CoolDownStart ();
        while (data.pgb.value < 1f)
        {
            if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
            {
                // Yielding before adding means the first increment lands on the next frame.
                yield return null;
                data.pgb.value += Time.deltaTime / data.time;
            }
            else yield return null;
        }
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COOL);
        data.pgb.transform.Find ("skill").GetComponent<Cross_DirectItemCheck> ().CoolDownTimeEnd ();
        data.pgb.transform.Find ("spawn").GetComponent<ParticleSystem> ().Play ();
    }
}
