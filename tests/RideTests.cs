/*
 * Each test drives the game frame by frame through the Game helpers: it loads the scene, waits for
 * a screen, presses keys or sets axes, then checks the static Data and VehicleScript state, the
 * GUI texts and the printed sound lines. The ride tests use the fixed level (randomize off), so
 * the tile kinds ahead are known; the tile-recycling test uses a random 200-tile level. The last
 * test sets up an empty scene holding only the vector tool.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The ride: follow the road, steer, fall and die; and the vector test tool
public class RideTests
{
    [Fact]
    public void RidesTheRoadAndScoresEveryNewTile()
    {
        // With randomize off the fixed 20-tile level is built, whose second tile is
        // StraightSteepDown; key 1 then picks Speeds[0], 10, and PointsPerTile[0], 10.
        Game.Start(randomize: false);
        Game.Ride("1");
        Game.Until(() => Data.TilesPassed == 3);
        // At key 1, three new tiles give 3 × 10 = 30 points.
        Assert.Equal(3 * Data.PointsPerTile, Data.Score);
        Assert.Equal("Score: " + Data.Score, Game.Find<GUIText>("ScoreGUI").text);
        Assert.Equal("Tiles Passed: 3", Game.Find<GUIText>("TilesGUI").text);

        // Down the steep second tile and on the road's surface at the third
        Assert.InRange(Game.Vehicle.position.y, -3.8f, -3.6f);
        // The camera must follow the vehicle, 5 to 10 units behind or above it.
        Assert.InRange((GameObject.Find("Main Camera").transform.position - Game.Vehicle.position).magnitude, 5, 10);

        // Turned around, it goes back to the second tile
        Game.Press("right");
        Game.Press("right");
        Game.Until(() => Game.Find<GUIText>("BackwardsGUI").enabled);
    }

    [Fact]
    public void SteersWithTheKeysOrTheMouse()
    {
        Game.Start(randomize: false);
        Game.Ride("1");
        VehicleScript vehicle = Game.Find<VehicleScript>("Vehicle");
        Input.SetKey("d", true);
        Game.Frames(10);
        Input.SetKey("d", false);
        // Ten held frames of "d" give 10 × RotationSpeed, so the turn is RotationSpeed per frame;
        // the check is to two decimal places.
        Assert.Equal(10 * vehicle.RotationSpeed, Game.Vehicle.eulerAngles.y, 2);
        // A single "right" press adds a sharp 90° turn on top of the steered angle.
        Game.Press("right");
        Game.Frames(5);
        Assert.Equal(10 * vehicle.RotationSpeed + 90, Game.Vehicle.eulerAngles.y, 2);

        // Reset brings the heading back to zero, so the mouse turn below is measured on its own.
        VehicleScript.Reset();
        vehicle.MouseControl = true;
        Input.SetAxis("Mouse X", 2);
        Game.Frames(10);
        Input.SetAxis("Mouse X", 0);
        // Mouse X of 2 over ten frames gives 2 × 10 × MouseSensitivity.
        Assert.Equal(20 * vehicle.MouseSensitivity, Game.Vehicle.eulerAngles.y, 2);
        Assert.Contains("(sound: SharpTurn)", Game.Output(() => Game.Press("a")));
        // "a" turns 90° left; eulerAngles.y lies in [0, 360), so an angle that would fall below
        // zero comes out with 360 added.
        Assert.Equal(20 * vehicle.MouseSensitivity - 90 + 360, Game.Vehicle.eulerAngles.y, 2);
    }

    [Fact]
    public void FallsOffAtTheFirstSharpCornerDiesAndComesBackToTheSpeedScreen()
    {
        Game.Start(randomize: false);
        // A high score of 1 is beaten by any score, so the ride's score must be written over it.
        PlayerPrefs.SetFloat("HighScore", 1);
        Material skybox = RenderSettings.skybox;
        // Key 3 picks speed 20 and 30 points per tile.
        Game.Ride("3");
        Assert.Contains("(sound: Scream)", Game.Output(() => Game.Until(() => VehicleScript.Dead)));
        Assert.True(Game.Find<Animator>("Body").GetBool("Death"));

        // Eight tiles up to the corner
        Assert.Equal(8 * Data.PointsPerTile, Data.Score);
        // The final score text shows the same total.
        Assert.Equal("You scored " + Data.Score + " points!", Game.Find<GUIText>("FinalScore").text);
        Assert.NotNull(GameObject.Find("HighScore"));
        Assert.Equal(Data.Score, PlayerPrefs.GetFloat("HighScore"));

        string output = Game.Output(() => Game.Until(() => Game.Find<GUIText>("Choose").enabled));
        Assert.Contains("(sound: Explosion)", output);
        Assert.False(VehicleScript.Run || VehicleScript.Dead);
        // Back on the speed screen the looping hum must have been stopped along with every other
        // source on FX.
        Assert.DoesNotContain(GameObject.Find("FX").GetComponentsInChildren<AudioSource>(), s => s.isPlaying);
        // SkyboxScript moves to the next skybox after every ride.
        Assert.NotEqual(skybox, RenderSettings.skybox);
        Assert.Null(GameObject.Find("FinalScore"));
        // After the death the fixed 20-tile level is built anew.
        Assert.Equal(20, Data.RoadTiles.Count);
    }

    [Fact]
    public void PastTile50ATileIsLaidAheadAndTheOldestRemoved()
    {
        Game.Start();
        Game.Ride("1");
        // A random level has ids 1 to 200; the tile now at 200 is kept to show that a newer one is
        // laid after it.
        RoadTile last = Data.RoadTiles[200];
        Transform tile = Data.RoadTiles[52].RoadPrefab;
        // The vehicle is put 0.3 above tile 52, one unit in on each side, in the tile's own frame,
        // so it is past tile 50 and over the road.
        Game.Vehicle.position = tile.position + tile.rotation * new Vector3(1, 0.3f, 1);
        Game.Vehicle.rotation = tile.rotation;
        Game.Frames(1);
        Assert.Equal(2, Data.LowestTileId);
        // Enumerable.Range(2, HighestTileId − 1) is every id from 2 to HighestTileId, e.g. 2 to
        // 201: tile 1 is gone and no id is missing.
        Assert.Equal(Enumerable.Range(2, Data.HighestTileId - 1), Data.RoadTiles.Keys.OrderBy(id => id));
        Assert.NotSame(last, Data.RoadTiles[Data.HighestTileId]);
    }

    [Fact]
    public void VectorTestMode2LogsTheNormalizedDirectionAndItsMagnitude()
    {
        // The scene starts empty, so only the vector tool runs.
        Engine.Clear();
        VectorTestScript tool = new GameObject("Vector Test").AddComponent<VectorTestScript>();
        tool.TestMode2 = true;
        tool.direction = new Vector3(3, 0, 4);
        Engine.Load();
        // (3, 0, 4) has magnitude √(9 + 16) = 5, and divided by 5 it is (0.6, 0, 0.8).
        Assert.Contains("Normalized: 0.6, 0, 0.8, Magnitude: 5", Game.Output(() => Game.Frames(1)));
    }
}
