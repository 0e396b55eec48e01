using UnityEngine;

// This script is attached to "ScreenAndGUI". It starts the game and switches between the screens:
// the start screen, the speed select screen and the ride
public class ScreenScript : MonoBehaviour
{
    public enum ScreenState { Null, StartScreen, SpeedScreen, RideScreen }

    // The speeds to choose from (keys 1, 2, 3), and the points a tile is worth at each
    public float[] Speeds = { 10, 15, 20 };
    public float[] PointsPerTile = { 10, 20, 30 };

    // The GUI of each screen, in the order of ScreenState
    private static GameObject[] screens;
    private static ScreenState currentScreen = ScreenState.Null;

    // The settings button, and its menu with the two checkboxes
    private static GUITexture settings;
    private static GameObject settingsMenu;
    private static GUIText randomizeCheckbox;
    private static GUIText saveRandomizedCheckbox;

    private static Animator speedAnim;
    private static SoundFXScript soundFX;

    private void Awake()
    {
        Data.LoadResources();

        screens = new GameObject[] { null, GameObject.Find("StartGUI"), GameObject.Find("SpeedSelect"), GameObject.Find("RideGUI") };
        speedAnim = screens[(int)ScreenState.SpeedScreen].GetComponent<Animator>();
        soundFX = GameObject.Find("FX").GetComponent<SoundFXScript>();
        settings = GameObject.Find("Settings").GetComponent<GUITexture>();
        settingsMenu = GameObject.Find("SettingsMenu");
        randomizeCheckbox = settingsMenu.transform.FindChild("Randomize").GetComponent<GUIText>();
        saveRandomizedCheckbox = settingsMenu.transform.FindChild("SaveRandomized").GetComponent<GUIText>();

        // No screen is shown until the level is built
        for (int i = 1; i < screens.Length; i++)
        {
            ShowGUI((ScreenState)i, false);
        }
        settings.enabled = false;
        settingsMenu.SetActive(false);
    }

    private void Start()
    {
        FaderScript.FadeToStartGame();
        GameObject.Find("Music").GetComponent<MusicScript>().PlayMusic();
    }

    private void Update()
    {
        if (currentScreen == ScreenState.StartScreen && Input.GetKeyDown("return"))
        {
            speedAnim.SetTrigger("ToSelect");
            SwitchScreen(ScreenState.SpeedScreen, ScreenState.StartScreen);
        }
        else if (currentScreen == ScreenState.SpeedScreen)
        {
            for (int i = 0; i < Speeds.Length; i++)
            {
                if (Input.GetKeyDown((i + 1).ToString()))
                {
                    StartRide(i);
                }
            }
        }
        else if (currentScreen == ScreenState.RideScreen && Input.GetKeyDown("escape"))
        {
            Data.Paused = !Data.Paused;
        }

        // The settings button opens and closes the menu; its checkboxes are used before the next level is built
        if (settings.enabled && Input.GetKeyDown("s"))
        {
            settingsMenu.SetActive(!settingsMenu.activeSelf);
        }
        if (settingsMenu.activeSelf)
        {
            if (Input.GetKeyDown("r"))
            {
                LevelBuilderScript.Randomize = !LevelBuilderScript.Randomize;
            }
            if (Input.GetKeyDown("v"))
            {
                LevelBuilderScript.SaveRandomized = !LevelBuilderScript.SaveRandomized;
            }
            randomizeCheckbox.text = (LevelBuilderScript.Randomize ? "[x]" : "[ ]") + " Randomize (R)";
            saveRandomizedCheckbox.text = (LevelBuilderScript.SaveRandomized ? "[x]" : "[ ]") + " Save randomized level (V)";
        }
    }

    //
    // Sets the speed and the points per tile, resets score and vehicle, and starts the ride
    //
    private void StartRide(int speed)
    {
        Data.VehicleSpeed = Speeds[speed];
        Data.PointsPerTile = PointsPerTile[speed];
        Data.Score = 0;
        Data.TilesPassed = 0;
        VehicleScript.Reset();
        SwitchScreen(ScreenState.RideScreen, ScreenState.SpeedScreen);
    }

    //
    // Shows the GUI of the first screen and hides that of the second (Null: none).
    // The vehicle runs, with lights, propulsion and hum, only on the ride's screen
    //
    public static void SwitchScreen(ScreenState show, ScreenState hide)
    {
        ShowGUI(hide, false);
        ShowGUI(show, true);
        currentScreen = show;

        settings.enabled = show == ScreenState.StartScreen || show == ScreenState.SpeedScreen;
        settingsMenu.SetActive(settingsMenu.activeSelf && settings.enabled);

        bool ride = show == ScreenState.RideScreen;
        VehicleScript.Run = ride;
        VehicleScript.TurnOnLights(ride);
        VehicleScript.TurnOnPropulsion(ride);
        if (ride)
        {
            soundFX.PlayHum();
        }
    }

    // Turns the texts of a screen on or off
    private static void ShowGUI(ScreenState screen, bool show)
    {
        if (screen != ScreenState.Null)
        {
            foreach (GUIText text in screens[(int)screen].GetComponentsInChildren<GUIText>())
            {
                text.enabled = show;
            }
        }
    }
}
