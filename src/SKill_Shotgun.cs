/*
 * Refuses to fire while the player is playing "Death" or isPossibleSkill is false. Otherwise the
 * base call activates the object and its sound, then mData goes by reference to SkillShotGun.
 */
using UnityEngine;

public class SKill_Shotgun : SkillData
{

    public Player player;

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
        player.SkillShotGun(ref mData);
        return true;
    }

}
