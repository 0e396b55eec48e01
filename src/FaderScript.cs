using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This script is the mediator of selecting a new speed, starting a new game, and starting a new game by pressing replay
public class FaderScript : MonoBehaviour
{
    // The guiTexture that is used as a overlay
    private static GUITexture guiTexture;

    // The particles that appear in the background
    private static ParticleSystem starEmitter;

    // Used to start the intro skybox / a new skybox
    private static SkyboxScript skyboxScript;

	// Used to slide between the GUItext for speed select
	private static Animator speedAnim;

	// Used to play the sounds while the screen is black
	private static SoundFXScript soundFX;

    // True while a level is being loaded
    public static bool Loading = false;

    // How fast the overlay disappears (or appears)
    private static float fadeSpeed = 1.5f;

    private void Awake()
    {
		// Set the GUITexture of the "Fader" - GameObject
		guiTexture = GameObject.Find("Fader").GetComponent<GUITexture>();
		// The overlay starts transparent and disabled, so nothing covers the scene until a fade
		// begins.
		guiTexture.color = Color.clear;
		guiTexture.enabled = false;

		// The overlay is sized to the screen; the fade entry points size it again in case the
		// resolution has changed since Awake.
		guiTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);

		// Get the star emitter in the foreground
		starEmitter = GameObject.Find("Star Particles").GetComponent<ParticleSystem>();

		// The speed select GUItexts are stored in one single gameobject (SpeedSelect) with multiple children
		// We need the Animator object to do the sliding
		speedAnim = GameObject.Find("SpeedSelect").GetComponent<Animator>();

		// Keep this reference of the FX object to play the sounds
		soundFX = GameObject.Find("FX").GetComponent<SoundFXScript>();

		// This reference is used to set a new skybox
		skyboxScript = GameObject.Find("ScreenAndGUI").GetComponent<SkyboxScript>();
    }

    //
    // Fades to black, builds the level and shows the start screen
    //
    public static void FadeToStartGame()
    {
        guiTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
        // Stars stop spawning while the screen fades and the level rebuilds.
        starEmitter.enableEmission = false;
        StaticCoroutine.DoCoroutine(DoFadeToStartGame());
    }

    //
    // Fades to black, builds a new level and shows the speed select screen
    //
    public static void FadeToSpeedScreen()
    {
        guiTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
        starEmitter.enableEmission = false;

        StaticCoroutine.DoCoroutine(DoFadeToSpeedScreen());
    }

    //
    // Called from FadeToStartGame
    //
    public static IEnumerator DoFadeToStartGame()
    {
        Loading = true;
        guiTexture.enabled = true;
        guiTexture.color = Color.black;

        // Show loading process
        LoadingScript.SetProgress(0);
        LoadingScript.ShowLoadingUI(true);

        // LevelBuilderScript.DoBuild() builds the level step by step; we wait here until it is done
        IEnumerator buildLevel = LevelBuilderScript.DoBuild();
        StaticCoroutine.DoCoroutine(buildLevel);
        // This yields a frame per build step, which keeps the screen black and lets the loading
        // progress redraw until the iterator reports no more steps.
        while (buildLevel.MoveNext())
        {
            yield return null;
        }

        // Turn off the loading display
        LoadingScript.ShowLoadingUI(false);

        // Go to the start screen here
        ScreenScript.SwitchScreen(ScreenScript.ScreenState.StartScreen, ScreenScript.ScreenState.Null);

        Loading = false;


        // The guiTexture is still black at this moment.
        // This while loop fades the guiTexture away. The black overlay is now semi-transparent - we see the level.
        guiTexture.color = new Color(guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 0.6f);
        // Lerp with t = fadeSpeed * deltaTime is an exponential fade that never reaches zero, so
        // 0.02 ends it. At 60 fps t = 0.025, and alpha goes from 0.6 to 0.02 in about 134 frames,
        // roughly 2.2 s.
        while (guiTexture.color.a > 0.02f)
        {
            guiTexture.color = Color.Lerp(guiTexture.color, Color.clear, fadeSpeed * Time.deltaTime);
            yield return null;
        }

		// Simply turn off the guiTexture. It's not interactive anyways.
        guiTexture.color = Color.clear;
        guiTexture.enabled = false;
    }

    //
    // Called from FadeToSpeedScreen
    //
    public static IEnumerator DoFadeToSpeedScreen()
    {
        float timer = 0;
        Loading = true;

        // Show loading process
        LoadingScript.SetProgress(0);
        LoadingScript.ShowLoadingUI(true);

		// The texture is still invisible - turn it on
		guiTexture.enabled = true;

		// Fade it to black, for at most one second.
        while (guiTexture.color.a < 0.5f && timer < 1f)
        {
            // Starting from alpha 0 at 60 fps, alpha is 1 - 0.975^n, which reaches 0.5 after about
            // 28 frames (0.46 s). The timer caps this at one second when frames are slow.
            guiTexture.color = Color.Lerp(guiTexture.color, Color.black, fadeSpeed * Time.deltaTime);
            timer += Time.deltaTime;
            yield return null;
        }

		// Just make sure it's complete black
		guiTexture.color = Color.black;

		// Play the sounds while the screen is black
		soundFX.PlayExplosion();
		// These are played while the overlay is fully black, before the new level is built.
		soundFX.PlayOuch();

		// Halt the hum sound
		soundFX.StopHum();

		// Here we are starting the animation of the speed select screen. This screen is currently invisible because it's
		// overlayed completely with black faded texture.
		speedAnim.SetTrigger("ToSelect");

        //
        // We create a new level here, while the guiTexture is still completely black.
        // Creating the road tiles may be heavy, so it is done before the fading continues.
        //
        IEnumerator buildLevel = LevelBuilderScript.DoBuild();
        StaticCoroutine.DoCoroutine(buildLevel);
        while (buildLevel.MoveNext())
        {
            timer += Time.deltaTime;
            yield return null;
        }

        // Wait until at least 1 second has passed.
        while(timer < 1)
        {
            // timer counts both the fade and the build, so the screen stays black for at least one
            // second in total, even when the build is quick.
            timer += Time.deltaTime;
            yield return null;
        }

        // The vehicle is marked alive only once the new level exists.
        VehicleScript.Dead = false;

        skyboxScript.SetNewSkyBox();

        // Hide the loading display again
        LoadingScript.ShowLoadingUI(false);

        // Just a little precaution - make sure the right screen is on
        ScreenScript.SwitchScreen(ScreenScript.ScreenState.SpeedScreen, ScreenScript.ScreenState.Null);

        // Hide the score texts again
        DeathScript.ResetDeathTexts();

        // Loading is cleared only after the screen has switched, but before the overlay fades.
        Loading = false;

        // Fade the guiTexture away. Since the speed select GUItexture was sliding meanwhile,
        // the first thing we see here is the GUItexture speed select screen. This while loop fades the black texture away
        guiTexture.color = new Color(guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 0.6f);
        while (guiTexture.color.a > 0.02f)
        {
            guiTexture.color = Color.Lerp(guiTexture.color, Color.clear, fadeSpeed * Time.deltaTime);
            yield return null;
        }

		// Simply turn off the guiTexture. It's not interactive anyways.
        guiTexture.color = Color.clear;
        guiTexture.enabled = false;
    }
}
