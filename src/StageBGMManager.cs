/*
 * Plays stage music on this object's AudioSource. OnBGM registers the source as music, turns on
 * looping and fades a randomly chosen clip in to the current music volume with a zero duration.
 * OffBGM fades the same clip out and then runs the callback.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AudioSource))]
public class StageBGMManager : MonoSingleton<StageBGMManager> {

	public AudioClip[] clip_BGM;

    private int currentIndex;

    void OnEnable()
    {
    }

    public void OnBGM()
    {
        VolumeManager.AddVolumeController(
            GetComponent<AudioSource>(), SOUNDTYPE.MUSIC);
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().playOnAwake = false;

        // Integer Random.Range excludes its upper bound, so any clip_BGM entry can be picked;
        // clip_BGM must not be empty.
        currentIndex = UnityEngine.Random.Range(0, clip_BGM.Length);
        StartCoroutine(
            GetComponent<AudioSource>().fadeIn(
                clip_BGM[currentIndex], 0.0f, null,VolumeManager.volume_MUSIC));

       
    }

    public void OffBGM(Action onComplete = null)
    {
        StartCoroutine(
            GetComponent<AudioSource>().fadeOut(
                clip_BGM[currentIndex], 0f, onComplete));
    }


    void OnDisable()
    {
        VolumeManager.RemoveVolumeController(GetComponent<AudioSource>(), SOUNDTYPE.MUSIC);
    }
}
