/*
 * Reveals the heal child objects one at a time every 0.2 seconds each time this object is enabled.
 * Awake picks the enemy or ally tk2d sprite for all of them.
 */
using UnityEngine;
using System.Collections;

public class HealEffectController : MonoBehaviour
{
    public GameObject[] go_Heal;

    tk2dSprite[] spr_Heal;
    public bool isEnemy = true;

    void Awake()
    {
        spr_Heal = new tk2dSprite[go_Heal.Length];
        if (spr_Heal[0] == null) //250411 추가
        {
            for (int i = 0; i < go_Heal.Length; i++)
            {
                spr_Heal[i] = go_Heal[i].GetComponent<tk2dSprite>();
                // isEnemy is read in Awake only, so changing it later doesn't change the sprites.
                if (isEnemy)
                    spr_Heal[i].SetSprite("b002");
                else
                    spr_Heal[i].SetSprite("b001");
            }
        }
    }

    void OnEnable()
    {
        // Stops a running reveal and hides every child, so each enable replays the sequence from
        // the first object.
        StopCoroutine("Healing");

        for (int i = 0; i < go_Heal.Length; i++)
        {
            go_Heal[i].SetActive(false);
        }

        StartCoroutine("Healing");
    }

    IEnumerator Healing()
    {
        int count = 0;

        // For example, three objects appear at 0.2, 0.4 and 0.6 seconds.
        while (count < go_Heal.Length)
        {
            yield return new WaitForSeconds(0.2f);

            go_Heal[count].SetActive(true);
            count++;
        }
    }
}
