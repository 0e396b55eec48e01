using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicScript : MonoBehaviour
{
	// The sounds to play, and their max volume
    public AudioClip[] Clips;
    public float MaxVolume = 0;

	// We have the option of fading in and or crossfading while not finishing fading out or in
	private bool fading = false;
	private bool stopCoroutines = false;

    void Start()
    {
        audio.clip = Clips[0];
    }

    /// <summary>
    /// Starts the music with a fade in
    /// </summary>
    public void PlayMusic()
    {
        StartCoroutine(FadeIn(5f));
        audio.Play();
    }

    // Sets the volume, unless a fade is running
    public void SetVolume(float volume)
    {
        if (!fading)
        {
            audio.volume = volume;
        }
    }

    private IEnumerator FadeIn(float speed)
    {
        // First set the volume to 0
		audio.volume = 0;


        // If was fading already, end this fade and wait for the other to finish
        if (fading)
        {
            stopCoroutines = true;
            while (stopCoroutines)
            {
                yield return null;
            }
        }

        // Marks this fading process
        fading = true;


        // Start fading by time
        float totalTime = 0;
        while (audio.volume < MaxVolume)
        {
            if (stopCoroutines)
            {
                stopCoroutines = false;
                fading = false;
                yield break;
            }

            totalTime += Time.deltaTime;
			audio.volume = Mathf.Lerp(0f, MaxVolume, totalTime / speed);
            if (audio.volume > MaxVolume - 0.05f)
			{
                audio.volume = MaxVolume;
			}
			
            yield return null;
        }

        fading = false;
    }

    private IEnumerator FadeOut(float speed)
    {
        if (fading)
        {
            stopCoroutines = true;
            while (stopCoroutines)
            {
                yield return null;
            }
        }

        fading = true;


        float totalTime = 0;
        float startVolume = audio.volume;
        while (audio.volume > 0f)
        {
            if (stopCoroutines)
            {
                stopCoroutines = false;
                fading = false;
                yield break;
            }

            totalTime += Time.deltaTime;
            audio.volume = Mathf.Lerp(startVolume, 0f, totalTime / speed);
            if (audio.volume < 0.01f)
            {
                audio.volume = 0f;
            }
            yield return null;
        }

        fading = false;
    }


    // Shortly before the music ends, CrossFade() starts
    void Update()
    {
        // The '5f' is how long it takes to fade out before the end of the clip
        if (audio.time > audio.clip.length - 5f && !fading)
        {
			// Fade out, then fade in the first clip again
            StartCoroutine(CrossFade(5f, 5f, 0));
        }
    }

    private IEnumerator CrossFade(float speedOut, float speedIn, int newClip)
    {
        StartCoroutine(FadeOut(speedOut));
        while (fading)
        {
            yield return null;
        }

        audio.clip = Clips[newClip];
        audio.Play();
        StartCoroutine(FadeIn(speedIn));
    }
}
