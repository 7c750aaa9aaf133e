using System.Collections;
using UnityEngine;

/// <summary>
/// Immortality skill: the hero takes no damage for the skill's duringtime; a revive grants it for fReviveTime.
/// </summary>
public class Skill_Immotal : SkillData
{
    public Player player;

    /// <summary>
    /// Seconds of immortality after a revive from RevivePopup.
    /// </summary>
    public float fReviveTime = 3f;

    private int nRun;

    public override bool SkillOn()
    {
        if (player.SpineBoneAnim.AnimationName == "Death")
        {
            return false;
        }
        if (!player.isPossibleSkill())
        {
            return false;
        }
        base.SkillOn();
        player.state = CharacterData.ANIMSTATE.skill;
        Immortal(float.Parse(mData.duringtime.Descryption(), System.Globalization.CultureInfo.InvariantCulture), true);
        return true;
    }

    /// <summary>
    /// Called after RevivePopup re-enabled the hero: a short immortality and the HP regeneration again, since
    /// disabling the hero stopped it.
    /// </summary>
    public void Revive()
    {
        player.StartCoroutine("HpRegeneration");
        Immortal(fReviveTime, false);
    }

    /// <summary>
    /// Runs on the hero, which is active even when this skill object is not; a newer call replaces an older one.
    /// </summary>
    private void Immortal(float time, bool isSkill)
    {
        player.StartCoroutine(ImmortalTime(time, ++nRun, isSkill));
    }

    private IEnumerator ImmortalTime(float time, int run, bool isSkill)
    {
        player.isImmortal = true;
        Transform timer = player.go_ImmortalTimer;
        if (timer != null)
        {
            timer.gameObject.SetActive(true);
        }
        while (time > 0f && run == nRun)
        {
            if (timer != null)
            {
                timer.position = player.tMyTrans.position.pXY(0f, 8f);
            }
            yield return null;
            time -= Time.deltaTime;
        }
        if (run != nRun)
        {
            yield break;
        }
        player.isImmortal = false;
        if (timer != null)
        {
            timer.gameObject.SetActive(false);
        }
        if (isSkill)
        {
            gameObject.SetActive(false);
        }
    }
}
