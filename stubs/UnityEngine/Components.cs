// A stand-in for the Unity engine: GUI, sound, particles, lights and materials. Nothing is drawn and
// nothing is heard: a text that is shown or changes while shown, and a sound that starts, print a line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIText : Behaviour
    {
        public string text = "";
        private string printed;

        internal void Print()
        {
            string shown = enabled && gameObject.activeInHierarchy ? text : null;
            if (shown != printed && !string.IsNullOrEmpty(shown))
            {
                Console.WriteLine(shown);
            }
            printed = shown;
        }
    }

    public class GUITexture : Behaviour
    {
        public Color color;
        public Rect pixelInset;
    }

    // Its parameters only: a trigger stays set, as no state machine takes it
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public bool GetBool(string name) { return parameters.TryGetValue(name, out bool value) && value; }

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public void SetTrigger(string name) { parameters[name] = true; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Its time runs while it plays
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float time;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0;
            isPlaying = true;
            Console.WriteLine("(sound: " + clip.name + ")");
        }

        public void PlayOneShot(AudioClip sound)
        {
            Console.WriteLine("(sound: " + sound.name + ")");
        }

        public void Stop()
        {
            time = 0;
            isPlaying = false;
        }

        internal void Advance(float deltaTime)
        {
            time += deltaTime;
            if (time >= clip.length)
            {
                time = loop ? time - clip.length : 0;
                isPlaying = loop;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float playbackSpeed = 1;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class Light : Behaviour { }

    public class Material : Object { }

    public static class RenderSettings
    {
        public static Material skybox;
    }
}
