// The host's part, which Unity does for the game: it makes the scene's objects that the scripts look up,
// with their scripts, components and blank placeholders, then runs the engine stand-in's frame loop at
// 60 frames a second, with the keys typed in the terminal as input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Scene
{
    // Makes the scene and wakes its scripts
    public static void Load()
    {
        // Clear leaves the engine unloaded, so the scripts added below wake only at Engine.Load,
        // once every object exists for their Awake lookups by name, such as ScreenScript's finds
        // of StartGUI or FX.
        Engine.Clear();
        Make("Main Camera").transform.position = Data.initCameraPosition;
        GameObject fader = Make("Fader");
        fader.AddComponent<GUITexture>();
        fader.AddComponent<FaderScript>();
        Make("Star Particles").AddComponent<ParticleSystem>();
        GameObject speedSelect = Make("SpeedSelect");
        speedSelect.AddComponent<Animator>();
        Make("Choose", speedSelect, "Choose your speed: 1 slow, 2 medium, 3 fast (S: settings)");

        GameObject fx = Make("FX");
        fx.AddComponent<AudioSource>();
        // These fields must be set before Engine.Load, because SoundFXScript's Awake copies Scream
        // and Hum into audio sources of its own, and a clip set after that would not reach them.
        SoundFXScript soundFX = fx.AddComponent<SoundFXScript>();
        soundFX.Explosion = Clip("Explosion", 2);
        soundFX.Ouch = Clip("Ouch", 1);
        soundFX.Scream = Clip("Scream", 1);
        soundFX.SharpTurn = Clip("SharpTurn", 1);
        soundFX.Hum = Clip("Hum", 4);
        GameObject music = Make("Music");
        music.AddComponent<AudioSource>();
        MusicScript musicScript = music.AddComponent<MusicScript>();
        musicScript.Clips = new[] { Clip("Music", 120) };
        musicScript.MaxVolume = 0.8f;

        GameObject loadingCam = Make("Loading Cam");
        loadingCam.AddComponent<LoadingScript>();
        Make("Percent", loadingCam, "");

        GameObject vehicle = Make("Vehicle");
        vehicle.tag = "Player";
        VehicleScript vehicleScript = vehicle.AddComponent<VehicleScript>();
        vehicleScript.RotationSpeed = 3;
        vehicleScript.FollowCamera = true;
        vehicleScript.Gravity = 0.1f;
        vehicleScript.MouseSensitivity = 1;
        vehicleScript.cameraAngleX = 10;
        Make("Body", vehicle).AddComponent<Animator>();
        Make("Headlight", vehicle).AddComponent<Light>();
        Make("Propulsion", vehicle).AddComponent<ParticleEmitter>();

        GameObject startGUI = Make("StartGUI");
        Make("Title", startGUI, "HOVER ROAD: press Return to start (S: settings)");
        GameObject rideGUI = Make("RideGUI");
        Make("ScoreGUI", rideGUI, "");
        Make("TilesGUI", rideGUI, "");
        Make("Keys", rideGUI, "A/D steer, Left/Right turn 90 degrees, Escape pauses");
        // Print writes a text only while it is enabled and its object is active, so this one stays
        // silent until it is enabled.
        Make("BackwardsGUI", null, "You are going backwards!").GetComponent<GUIText>().enabled = false;
        Make("Settings").AddComponent<GUITexture>();
        GameObject settingsMenu = Make("SettingsMenu");
        Make("Randomize", settingsMenu, "");
        Make("SaveRandomized", settingsMenu, "");

        GameObject death = Make("Death");
        death.AddComponent<DeathScript>();
        foreach (string name in new[] { "FinalScore", "HighScore" })
        {
            GameObject scoreText = Make(name, death, "New high score!");
            scoreText.AddComponent<Animator>();
            scoreText.SetActive(false);
        }

        GameObject screenAndGUI = Make("ScreenAndGUI");
        // SetNewSkyBox steps the index before using it, so from 0 the first call shows Stars, then
        // Galaxy, then Nebula again.
        screenAndGUI.AddComponent<SkyboxScript>().Skyboxes = new[] { new Material { name = "Nebula" }, new Material { name = "Stars" }, new Material { name = "Galaxy" } };
        screenAndGUI.AddComponent<ScreenScript>();
        Engine.Load();
    }

    /// <summary>
    /// A null parent leaves the object at the root. Any non-null text adds a GUIText, even an empty
    /// one that scripts fill in later, and Print skips a text while it is empty.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, string text = null)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent?.transform;
        if (text != null)
        {
            o.AddComponent<GUIText>().text = text;
        }
        return o;
    }

    // A blank clip of that many seconds
    private static AudioClip Clip(string name, int seconds)
    {
        // The clip is mono at 44100 Hz, so its length (samples over frequency) equals the seconds:
        // Clip("Hum", 4) gives 176400 samples and a length of 4.
        return AudioClip.Create(name, seconds * 44100, 1, 44100, false);
    }

    /// <summary>
    /// Never returns: each turn reads the terminal, releases the keys that are due, runs one frame
    /// and then waits for that frame's time slot.
    /// </summary>
    public static void Main()
    {
        Load();
        Stopwatch clock = Stopwatch.StartNew();
        Dictionary<string, long> releaseAt = new Dictionary<string, long>();
        for (long frame = 0; ; frame++)
        {
            // A typed key is held for a few frames, longer while the terminal repeats it
            while (!Console.IsInputRedirected && Console.KeyAvailable)
            {
                ConsoleKeyInfo typed = Console.ReadKey(true);
                string key = typed.Key == ConsoleKey.Enter ? "return" : typed.Key == ConsoleKey.Escape ? "escape"
                    : typed.Key == ConsoleKey.LeftArrow ? "left" : typed.Key == ConsoleKey.RightArrow ? "right"
                    : char.ToLower(typed.KeyChar).ToString();
                Input.SetKey(key, true);
                // Input.SetKey ignores a key that is already held, so a repeat only pushes the
                // release later. A key typed at frame 100 is released at 110, or at 115 if it
                // repeats at frame 105.
                releaseAt[key] = frame + 10;
            }
            // ToList copies the keys first, because removing from the dictionary while enumerating
            // it would throw.
            foreach (string key in releaseAt.Where(k => k.Value <= frame).Select(k => k.Key).ToList())
            {
                Input.SetKey(key, false);
                releaseAt.Remove(key);
            }
            Engine.Frame();
            // Frame n should end at (n+1)*1000/60 whole milliseconds. Frame 59 ends at 1000 ms, so
            // at 990 ms elapsed the loop sleeps 10; a late frame sleeps 0, so the next frame runs
            // at once to catch up.
            Thread.Sleep((int)Math.Max(0, (frame + 1) * 1000 / 60 - clock.ElapsedMilliseconds));
        }
    }
}
