/*
 * Keeps one shared volume per sound type and a list of the sources that follow it. Adding a source
 * sets its volume and puts it on the list. SetVolume stores the new level and pushes it to every
 * non-null listed source. Removal takes the source off the list. Any type other than MUSIC is
 * handled as SOUND.
 */
using System.Collections.Generic;
using UnityEngine;

public static class VolumeManager
{
    public static List<AudioSource> listMUSIC = new List<AudioSource>();
    public static List<AudioSource> listSOUND = new List<AudioSource>();
    public static float volume_MUSIC = 1.0f;
    public static float volume_SOUND = 1.0f;

    public static void AddVolumeController(this AudioSource source, SOUNDTYPE type)
    {
        if (type == SOUNDTYPE.MUSIC)
        {
            source.volume = volume_MUSIC;
            listMUSIC.Add(source);
            source.volume = volume_MUSIC;
        }
        else
        {
            source.volume = volume_SOUND;
            listSOUND.Add(source);
            source.volume = volume_SOUND;
        }
    }

    public static void RemoveVolumeController(this AudioSource source, SOUNDTYPE type)
    {
        if (type == SOUNDTYPE.MUSIC)
        {
            // List.Remove drops only the first match, so a source added twice stays listed once.
            listMUSIC.Remove(source);
        }
        else
        {
            listSOUND.Remove(source);
        }
    }

    public static void SetVolume(float volume, SOUNDTYPE type)
    {
        if (type == SOUNDTYPE.MUSIC)
        {
            volume_MUSIC = volume;
            for (int i = 0; i < listMUSIC.Count; i++)
            {
                // Unity's overloaded == reports destroyed components as null, so destroyed sources
                // that were never removed are skipped here, though they stay in the list.
                if (listMUSIC[i] != null)
                {
                    listMUSIC[i].volume = volume_MUSIC;
                }
            }
        }
        else
        {
            volume_SOUND = volume;
            for (int i = 0; i < listSOUND.Count; i++)
            {
                if (listSOUND[i] != null)
                {
                    listSOUND[i].volume = volume_SOUND;
                }
            }
        }
    }
}
