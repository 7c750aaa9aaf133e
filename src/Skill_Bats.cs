/*
 * Places the skill object offset (-10, +5, -10) from the player and sets the player's state to
 * skill. For the skill's duration it sends "Hit" with the parsed damage to every tracked target
 * every half second. When that ends it clears its particles and deactivates.
 */
using UnityEngine;
using System.Collections;
using TargetPro;

public class Skill_Bats : SkillData
{
    public Player player;
    public TargetTracker tTracker;
    private Transform tMyTrans;
    private Vector3 vOnPosition;
   
    void OnEnable()
    {
        if (tMyTrans == null)
        {
            tMyTrans = transform;
        }
    }
    public override bool SkillOn()
    {
        if(player.SpineBoneAnim.AnimationName =="Death")
        {
            return false;
        }
        if (!player.isPossibleSkill())
        {
            return false;
        }
        gameObject.SetActive(true);
        base.SkillOn();
        // One is subtracted here and added back in the StartCoroutine call, so EnemyHit receives
        // the parsed duringtime unchanged.
        float _time = float.Parse(mData.duringtime.Descryption(), System.Globalization.CultureInfo.InvariantCulture) - 1f;
        vOnPosition = player.tMyTrans.position;
        vOnPosition.x -= 10f;
        vOnPosition.y += 5f;
        vOnPosition.z -= 10f;
        tMyTrans.position = vOnPosition;
        player.state = CharacterData.ANIMSTATE.skill;
        StartCoroutine("EnemyHit", _time + 1f);
        return true;
    }

    IEnumerator EnemyHit(float _time)
    {
        float timer = 0;
        int iDamage = int.Parse(mData.damage.Descryption());
        // Each hit comes after a half-second wait, and the timer counts the hits. A duration of 3
        // gives six hits; a duration of 2.2 gives five, the last at 2.5 seconds of scaled time.
        while (timer < _time)
        {
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < tTracker.targets.Count; i++)
            {
                tTracker.targets[i].transform.SendMessage("Hit", iDamage, SendMessageOptions.DontRequireReceiver);
            }
            timer += 0.5f;
        }
        GetComponent<ParticleSystem>().Clear();
        gameObject.SetActive(false);
    }
}
