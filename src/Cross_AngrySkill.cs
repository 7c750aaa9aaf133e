using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The rage run (on Cross_AngrySkillBtn.Spine_Angry): each enemy it passes takes iDamage once.
/// </summary>
public class Cross_AngrySkill : MonoBehaviour
{
    /// <summary>
    /// Plain number, set by the button to a tenth of the hero's max HP.
    /// </summary>
    public string iDamage;

    /// <summary>
    /// 1..3: the black, blue or red run.
    /// </summary>
    public int TypeNum;

    private SkeletonAnimation spine;

    private float fStartX;

    private List<Transform> listHit = new List<Transform>();

    private void OnEnable()
    {
        fStartX = transform.position.x;
        listHit.Clear();
    }

    private void Update()
    {
        if (spine == null)
        {
            spine = GetComponent<SkeletonAnimation>();
        }
        string run = TypeNum == 1 ? "black-run" : (TypeNum == 2 ? "blue-run" : "red-run");
        if (spine.AnimationName != run)
        {
            spine.state.SetAnimation(0, run, true);
        }
        if (string.IsNullOrEmpty(iDamage))
        {
            return;
        }
        // The wave's enemies are the children of the EnemyRespawner.
        Transform enemies = MonoSingleton<GameInterface>.inst.managerEnemyRespawner.transform;
        float x = transform.position.x;
        for (int i = 0; i < enemies.childCount; i++)
        {
            Transform enemy = enemies.GetChild(i);
            if (enemy.gameObject.activeSelf && !listHit.Contains(enemy) && enemy.position.x >= fStartX && enemy.position.x <= x)
            {
                listHit.Add(enemy);
                enemy.SendMessage("Hit", int.Parse(iDamage), SendMessageOptions.DontRequireReceiver);
                if (MonoSingleton<Cross_AngrySkillBtn>.inst.isKnockback)
                {
                    enemy.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
