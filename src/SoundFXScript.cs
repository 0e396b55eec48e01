using UnityEngine;

// This script is attached to "FX" and plays the sound effects
public class SoundFXScript : MonoBehaviour
{
    public AudioClip Explosion;
    public AudioClip Ouch;
    public AudioClip Scream;
    public AudioClip SharpTurn;
    public AudioClip Hum;

    // The scream and the hum have sources of their own: one is not started twice, the other loops until it is halted
    private AudioSource scream;
    private AudioSource hum;

    private void Awake()
    {
        scream = gameObject.AddComponent<AudioSource>();
        scream.clip = Scream;
        hum = gameObject.AddComponent<AudioSource>();
        hum.clip = Hum;
        hum.loop = true;
    }

    public void PlayExplosion()
    {
        audio.PlayOneShot(Explosion);
    }

    public void PlayOuch()
    {
        audio.PlayOneShot(Ouch);
    }

    // Called every frame of a fall
    public void PlayScream()
    {
        if (!scream.isPlaying)
        {
            scream.Play();
        }
    }

    public void PlaySharpTurn()
    {
        audio.PlayOneShot(SharpTurn);
    }

    public void PlayHum()
    {
        hum.Play();
    }

    public void StopHum()
    {
        hum.Stop();
    }
}
