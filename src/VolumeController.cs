/*
 * Binds the music and sound scrollbars to VolumeManager. Enabling copies the current volumes into
 * the bars, and each scroll passes its bar's value to SetVolume for the matching type.
 */
using UnityEngine;

public class VolumeController : MonoBehaviour {

    public tk2dUIScrollbar scrMusic;
    public tk2dUIScrollbar scrSound;
	void OnEnable () {
        scrMusic.Value = VolumeManager.volume_MUSIC;
        scrSound.Value = VolumeManager.volume_SOUND;

        // The bars get their values before the handler is attached. OnDisable detaches it, so
        // re-enabling does not add it twice.
        scrMusic.OnScroll += OnScolling;
        scrSound.OnScroll += OnScolling;
	}

    void OnDisable()
    {
        scrMusic.OnScroll -= OnScolling;
        scrSound.OnScroll -= OnScolling;
    }

    void OnScolling(tk2dUIScrollbar scrollbar)
    {
        if(scrollbar == scrMusic)
        {
            VolumeManager.SetVolume(scrollbar.Value, SOUNDTYPE.MUSIC);
        }else if(scrollbar == scrSound)
        {
            VolumeManager.SetVolume(scrollbar.Value, SOUNDTYPE.SOUND);
        }
    }
}
