/*
 * Drives the game with simulated key presses and frame steps, then checks GUI elements, the shared
 * static Data and script flags. Every test begins with Game.Start or Game.Load, so each starts
 * from a freshly started game.
 */
using UnityEngine;
using Xunit;

// The start, the screens, the settings and the music
public class ScreenTests
{
    [Fact]
    public void StartsToTheStartScreenWithALevelBuilt()
    {
        Assert.Contains("(sound: Music)", Game.Output(() => Game.Start()));
        // The level built at start has 200 road tiles, against the 20 built once both settings are
        // cleared.
        Assert.Equal(200, Data.RoadTiles.Count);
        Assert.Null(GameObject.Find("Loading Cam"));
        Assert.False(Game.Find<GUIText>("Choose").enabled);
        // Waits until the fader is disabled, which ends the fade-in.
        Game.Until(() => !Game.Find<GUITexture>("Fader").enabled);
    }

    [Fact]
    public void ReturnThen2StartsARideAtTheSecondSpeed()
    {
        Game.Start();
        Game.Press("return");
        Assert.False(Game.Find<GUIText>("Title").enabled);
        Assert.True(Game.Find<GUIText>("Choose").enabled);
        Assert.True(Game.Find<Animator>("SpeedSelect").GetBool("ToSelect"));

        // Score and position are set to non-default values so the asserts below show that starting
        // a ride resets them.
        Data.Score = 50;
        Game.Vehicle.position = new Vector3(5, 5, 5);
        Game.Press("2");
        ScreenScript screen = Game.Find<ScreenScript>("ScreenAndGUI");
        // Key "2" selects index 1 of both the Speeds and PointsPerTile arrays.
        Assert.Equal(screen.Speeds[1], Data.VehicleSpeed);
        Assert.Equal(screen.PointsPerTile[1], Data.PointsPerTile);
        Assert.Equal(0, Data.Score);
        Game.Near(new Vector3(1, 0.3f, 1), Game.Vehicle.position);
        Assert.True(VehicleScript.Run && Game.Find<Light>("Headlight").enabled && Game.Find<ParticleEmitter>("Propulsion").emit);
        Assert.Contains(GameObject.Find("FX").GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "Hum");
        Assert.True(Game.Find<GUIText>("ScoreGUI").enabled && !Game.Find<GUIText>("Choose").enabled);
    }

    [Fact]
    public void EscapePausesAndResumesTheRide()
    {
        Game.Start();
        Game.Ride("1");
        Game.Press("escape");
        Vector3 paused = Game.Vehicle.position;
        Game.Frames(30);
        Game.Near(paused, Game.Vehicle.position);
        Game.Press("escape");
        Game.Frames(1);
        // One frame after resuming, z must already advance by more than 0.1.
        Assert.True(Game.Vehicle.position.z > paused.z + 0.1f);
    }

    [Fact]
    public void TheSettingsMenuChecksTheTwoSettingsForTheNextLevel()
    {
        Game.Start();
        Game.Press("s");
        Game.Press("r");
        Game.Press("v");
        // One press each leaves Randomize unchecked and SaveRandomized checked, so they start
        // checked and unchecked respectively.
        Assert.Equal("[ ] Randomize (R)", Game.Find<GUIText>("Randomize").text);
        Assert.Equal("[x] Save randomized level (V)", Game.Find<GUIText>("SaveRandomized").text);
        // A second press clears SaveRandomized, leaving both settings off.
        Game.Press("v");
        Assert.False(LevelBuilderScript.Randomize || LevelBuilderScript.SaveRandomized);
        Game.Press("s");
        Assert.Null(GameObject.Find("SettingsMenu"));
        Game.Build();
        Assert.Equal(20, Data.RoadTiles.Count);
    }

    [Fact]
    public void MusicFadesInAndCrossfadesBeforeItsClipEnds()
    {
        Game.Load();
        MusicScript music = Game.Find<MusicScript>("Music");
        AudioSource source = music.audio;
        Game.Frames(60);
        music.SetVolume(0.6f);
        // A volume set during the fade-in does not take effect at once.
        Assert.True(source.volume < 0.2f);
        Game.Until(() => source.volume == music.MaxVolume);
        Game.Frames(1);
        music.SetVolume(0.6f);
        // After the fade-in completes, SetVolume applies directly.
        Assert.Equal(0.6f, source.volume);

        // Five seconds before the end the music fades out, then in again from the start of its clip
        source.time = source.clip.length - 6;
        // Starting six seconds before the end, 120 frames reach the last five seconds, where the
        // fade-out has begun.
        Game.Frames(120);
        Assert.True(source.volume < 0.6f);
        Game.Until(() => source.time < 1 && source.isPlaying);
        Game.Until(() => source.volume == music.MaxVolume);
    }
}
