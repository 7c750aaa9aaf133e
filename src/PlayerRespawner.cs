/*
 * Builds object pools for five player unit types and spawns units from them on request. PreLoading
 * fills the pools one after another: one Franken and one Healer under parent_Hero, then 20
 * archers, 20 dogs and 5 mummies under parent_Etc. It gives each pool's CharacterData, and the
 * player, the dead line endPosition.x, and then calls onComplete. The pools are static fields
 * shared by all instances, which is why the respawn and count methods are static and need no
 * instance. GameInterface waits for onComplete before it starts the battle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerRespawner : MonoBehaviour
{
    public Transform parent_Etc;

    public Transform parent_Hero;

    public Vector3 endPosition;

    public GameObject pf_Dog;

    public GameObject pf_Mummy;

    public GameObject pf_Archer;

    public GameObject pf_Healer;

    public GameObject pf_Franken;

    private static ObjectRecycler rc_Dog = new ObjectRecycler();

    private static ObjectRecycler rc_Mummy = new ObjectRecycler();

    private static ObjectRecycler rc_Archer = new ObjectRecycler();

    private static ObjectRecycler rc_Healer = new ObjectRecycler();

    private static ObjectRecycler rc_Franken = new ObjectRecycler();

    public IEnumerator PreLoading(System.Action onComplete)
    {
        yield return null;
        yield return null;

        // Each pool is built by a nested coroutine and awaited, so its gameObject is read only
        // after building has finished.
        yield return base.StartCoroutine(PlayerRespawner.rc_Franken.ObjectRecyclerThreading(this.pf_Franken, 1, this.parent_Hero));
        PlayerRespawner.rc_Franken.gameObject.GetComponent<CharacterData>().fDeadLine = this.endPosition.x;

        yield return base.StartCoroutine(PlayerRespawner.rc_Healer.ObjectRecyclerThreading(this.pf_Healer, 1, this.parent_Hero));
        PlayerRespawner.rc_Healer.gameObject.GetComponent<CharacterData>().fDeadLine = this.endPosition.x;

        yield return base.StartCoroutine(PlayerRespawner.rc_Archer.ObjectRecyclerThreading(this.pf_Archer, 20, this.parent_Etc));
        PlayerRespawner.rc_Archer.gameObject.GetComponent<CharacterData>().fDeadLine = this.endPosition.x;

        yield return base.StartCoroutine(PlayerRespawner.rc_Dog.ObjectRecyclerThreading(this.pf_Dog, 20, this.parent_Etc));
        PlayerRespawner.rc_Dog.gameObject.GetComponent<CharacterData>().fDeadLine = this.endPosition.x;

        yield return base.StartCoroutine(PlayerRespawner.rc_Mummy.ObjectRecyclerThreading(this.pf_Mummy, 5, this.parent_Etc));
        PlayerRespawner.rc_Mummy.gameObject.GetComponent<CharacterData>().fDeadLine = this.endPosition.x;
        // The player gets the same dead line. onComplete runs only after all five pools are built.
        MonoSingleton<GameInterface>.inst.managerPlayer.fDeadLine = this.endPosition.x;
        if (onComplete != null)
        {
            onComplete();
        }

        yield break;
    }

    /// <summary>
    /// Dog, mummy and archer spawns have no alive-count check, so each call asks the pool for one
    /// more unit.
    /// </summary>
    public static void DogRespawn()
    {
        PlayerRespawner.rc_Dog.AwakeNext();
    }

    public static void MummyRespawn()
    {
        PlayerRespawner.rc_Mummy.AwakeNext();
    }

    public static void ArcherRespawn()
    {
        PlayerRespawner.rc_Archer.AwakeNext();
    }

    public static void HealerRespawn()
    {
        // Healer and Franken are limited to one alive at a time. Other units spawn on each call.
        if (PlayerRespawner.rc_Healer.GetAliveCount() == 0)
        {
            PlayerRespawner.rc_Healer.AwakeNext();
        }
    }

    public static void FrankenRespawn()
    {
        if (PlayerRespawner.rc_Franken.GetAliveCount() == 0)
        {
            PlayerRespawner.rc_Franken.AwakeNext();
        }
    }

    /// <summary>
    /// These counts read the same static pools that gate HealerRespawn and FrankenRespawn.
    /// </summary>
    public static int GetHealerCount()
    {
        return PlayerRespawner.rc_Healer.GetAliveCount();
    }

    public static int GetFrankenCount()
    {
        return PlayerRespawner.rc_Franken.GetAliveCount();
    }
}
