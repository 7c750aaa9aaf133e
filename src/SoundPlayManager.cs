/*
 * AudioSource extension helpers used by the skill and music code. playClip swaps in the clip and
 * starts it, and the coroutine forms add completion callbacks and linear volume fades. The
 * coroutine forms only run when passed to StartCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;

public static class SoundPlayManager
{
    public static void playClip(this AudioSource audioSource, AudioClip audioClip)
    {
        audioSource.clip = audioClip;
        audioSource.Play();
    }

    public static IEnumerator playClip(this AudioSource audioSource, AudioClip audioClip,Action onComplete)
    {
        if(audioSource == null)
        {
            Debug.LogError("playClip - audioSource is null" );
            yield break;
        }
        audioSource.playClip(audioClip);
        // A looping source never stops by itself, so waiting on it would never end, and with no
        // callback there is nothing to wait for.
        if(onComplete == null || audioSource.loop)
            yield break;

        while (audioSource.isPlaying)
            yield return null;

        onComplete();
    }

    public static IEnumerator fadeOut(this AudioSource audioSource, AudioClip audioClip,float duration,Action onComplete = null)
    {

        if(!audioSource.isPlaying)
        {
            audioSource.playClip(audioClip);
        }

        float startingVolume = audioSource.volume;
        while(audioSource.volume > 0)
        {
            // This removes startingVolume/duration per second. For example, from 1.0 over 2
            // seconds with 0.02-second frames, that is 0.01 per frame, or about 100 frames.
            audioSource.volume -= Time.deltaTime * startingVolume / duration;
            yield return null;
        }
        // The volume is restored after stopping, so the next play on this source starts at its
        // earlier level.
        audioSource.volume = startingVolume;
        audioSource.Stop();

        if (onComplete != null)
            onComplete();
    }

    public static IEnumerator fadeIn(this AudioSource audioSource, AudioClip audioClip, float duration, Action onComplete = null, float targetVolume = 1.0f)
    {
        if(audioSource.isPlaying)
        {
            yield break;
        }

        audioSource.playClip(audioClip);
        audioSource.volume = 0.0f;
        while (audioSource.volume < targetVolume)
        {
            audioSource.volume += Time.deltaTime * targetVolume / duration;
            yield return null;
            

        }
        // This snaps to the exact target, since the last step can overshoot it.
        audioSource.volume = targetVolume;

        if (onComplete != null)
            onComplete();
    }
}
