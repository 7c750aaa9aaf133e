/*
 * Holds a skill's stat row and the shared activation steps. Awake loads the stats table if needed
 * and picks the row for this type at its stored level. OnEnable and OnDisable register and release
 * the effect sound. SkillOn activates the object and plays a delayed random clip, and subclasses
 * override SkillOn and call this base version.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Every stat is kept as a string; the shown subclasses pass it through Descryption before parsing.
/// </summary>
public class SkillDataArr
{
    public string id;
    public string level;
    public string damage;
    public string cooldown;
    public string duringtime;
    public string price;
}

public class SkillData : MonoBehaviour
{
    public string type;
    public SkillDataArr mData;

    [HideInInspector]
    public AudioSource source_Effect;
    public AudioClip[] clip_Effect;
    public float soundDelay;

    public virtual bool SkillOn()
    {
        gameObject.SetActive(true);
        StartCoroutine("SkillOnSound");
        return true;
    }

    void Awake()
    {
        if (!SkillDataStats.isLoad)
        {
            SkillDataStats.LoadData(null);
        }

        if (source_Effect == null)
        {
            source_Effect = gameObject.AddComponent<AudioSource>();
        }
        mData = SkillDataStats.GetSkillData(type, int.Parse(SkillDataStats.GetSkillLevel(type).Descryption()));
    }

    void OnEnable()
    {
        VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
    }

    void OnDisable()
    {
        if (source_Effect.isPlaying)
        {
            source_Effect.Stop();
        }

        VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
    }

    public virtual IEnumerator SkillOnSound()
    {
        yield return new WaitForSeconds(soundDelay);
        // Nothing plays when there are no clips or the sound volume is zero. Integer Random.Range
        // excludes its upper bound, so the index stays inside clip_Effect.
        if ( clip_Effect.Length != 0 && VolumeManager.volume_SOUND != 0f)
        {
            source_Effect.playClip(clip_Effect[Random.Range(0,clip_Effect.Length)]);
        }   
    }
}
