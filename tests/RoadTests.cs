/*
 * These tests check how the road is loaded and built: all kinds of road data, a prefab made from a
 * model, the random 200-tile level, stepping back when the road gets stuck, and repeating a saved
 * level. Each test resets the static state through Game.Load or Game.Start and then reads Data's
 * tiles directly. Where a test changes shared things, such as the culture, a resource file or the
 * list of kinds, it puts them back in a finally block so later tests see them as before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Road data and level building
public class RoadTests
{
    [Fact]
    public void LoadsTheRoadDataOfAll35Kinds()
    {
        Game.Load();
        // There is one road data entry for each direction and slope kind.
        Assert.Equal(35, Data.RoadDatas.Count);
        Assert.Equal(Data.DirectionSlopeTuples.OrderBy(d => d.ToString()), Data.RoadDatas.Keys.OrderBy(d => d.ToString()));
        Assert.All(Data.RoadDatas.Values, roadData => Assert.NotNull(roadData.Prefab.GetComponent<MeshCollider>()));
        // A straight steep-down tile ends 10 forward and 4 down.
        Game.Near(new Vector3(0, -4, 10), Data.RoadDatas[Data.Straight_SteepDown].VectorLength);
        Game.Near(new Vector3(4, 0, 4), Data.RoadDatas[Data.SharpLeft_Flat].VectorLength);

        // The same lengths where the decimal separator is a comma
        Vector3 smallLeft = Data.RoadDatas[Data.SmallLeft_Flat].VectorLength;
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The German culture writes decimals with a comma, so the lengths must be read the same
        // way whatever the culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Game.Load();
        }
        finally
        {
            // The culture is restored even if loading throws, as the later tests parse with the
            // current culture.
            CultureInfo.CurrentCulture = culture;
        }
        Game.Near(smallLeft, Data.RoadDatas[Data.SmallLeft_Flat].VectorLength);
    }

    [Fact]
    public void MakesThePrefabFromTheModelWhereThereIsNoPrefab()
    {
        string prefab = Path.Combine(AppContext.BaseDirectory, "Resources/Prefabs/StraightFlat.obj");
        string model = Path.Combine(AppContext.BaseDirectory, "Resources/Models/StraightFlat.obj");
        Directory.CreateDirectory(Path.GetDirectoryName(model));
        // With the prefab file moved into the models folder, loading can only get this kind from
        // the model.
        File.Move(prefab, model);
        try
        {
            Game.Load();
        }
        finally
        {
            // The file goes back, so later tests find the prefab again.
            File.Move(model, prefab);
        }
        LevelBuilderScript.NewTile(Data.Straight_Flat);
        Assert.NotNull(Data.RoadTiles[1].RoadPrefab.collider);
        // A prefab made from a model is hidden, so the tile is visible only because RoadTile sets
        // it active.
        Assert.True(Data.RoadTiles[1].RoadPrefab.gameObject.activeInHierarchy);
    }

    [Fact]
    public void BuildsARandomLevelOf200TilesThatKeepClearOfEachOther()
    {
        // The loading text prints each time it changes, and the last value printed is 100%.
        Assert.Contains("\n100%\n", Game.Output(() => Game.Start()));
        Assert.Null(GameObject.Find("Loading Cam"));
        Assert.Equal(Enumerable.Range(1, 200), Data.RoadTiles.Keys.OrderBy(id => id));
        for (int id = 1; id < 200; id++)
        {
            Transform tile = Data.RoadTiles[id].RoadPrefab, next = Data.RoadTiles[id + 1].RoadPrefab;
            Quaternion turn = Data.GetTurnRotation(Data.RoadTiles[id].DirectionSlope);
            // Each tile must begin where the one before ends, turned by that one's turn.
            Game.Near(tile.position + tile.rotation * End(Data.RoadTiles[id].DirectionSlope), next.position);
            Game.Near(tile.rotation * turn * Vector3.forward, next.forward);
            // The name is the kind and the id joined by '_', which VehicleScript reads the id
            // from.
            Assert.Equal(Data.RoadTiles[id].DirectionSlope + "_" + id, tile.name);

            // The end of the next tile is 4 away from every tile more than two back (less a rounding error)
            Bounds end = new Bounds { min = next.position + next.rotation * End(Data.RoadTiles[id + 1].DirectionSlope) - new Vector3(3.99f, 3.99f, 3.99f) };
            // The box is a cube with edges just under 8, centred on the end of the next tile, so
            // it reaches just under 4 on each side.
            end.max = end.min + new Vector3(7.98f, 7.98f, 7.98f);
            // The loop stops before id − 1: for id 5, the next tile is 6, and only tiles 1 to 3
            // are checked, as tiles 4 and 5 touch tile 6.
            for (int before = 1; before < id - 1; before++)
            {
                Assert.False(end.Intersects(Data.RoadTiles[before].RoadPrefab.collider.bounds), "tile " + (id + 1) + " meets tile " + before);
            }
        }
    }

    [Fact]
    public void StepsBack3TilesWhenStuckAndTurnsTheirTurnsBack()
    {
        Game.Load();
        Vector3 wideLeft = Data.RoadDatas[Data.WideLeft_Flat].VectorLength;
        List<DirectionSlopeTuple> kinds = Data.DirectionSlopeTuples;

        // Two straight tiles, the first one removed behind the vehicle as in a ride
        LevelBuilderScript.NewTile(Data.Straight_Flat);
        LevelBuilderScript.NewTile(Data.Straight_Flat);
        // Removing the lowest tile leaves only tile 2, so the step back cannot go below it.
        Data.RoadTiles.Remove(Data.LowestTileId++);
        // Only the wide left turn is allowed, so the road must curl into a circle.
        Data.DirectionSlopeTuples = new List<DirectionSlopeTuple> { Data.WideLeft_Flat };
        try
        {
            // Three wide left turns; a fourth would close the circle on the straight tile
            Assert.True(LevelBuilderScript.RandomTile() && LevelBuilderScript.RandomTile() && LevelBuilderScript.RandomTile());
            // After three steps back, tiles 5, 4 and 3 are gone, which leaves only tile 2.
            Assert.False(LevelBuilderScript.RandomTile());
        }
        finally
        {
            Data.DirectionSlopeTuples = kinds;
        }
        Assert.Equal(new[] { 2 }, Data.RoadTiles.Keys);
        // Each removed tile turned the vector lengths back, so they match the ones saved before
        // building.
        Game.Near(wideLeft, Data.RoadDatas[Data.WideLeft_Flat].VectorLength);
    }

    [Fact]
    public void RepeatsASavedRandomLevel()
    {
        Game.Start();
        LevelBuilderScript.SaveRandomized = true;
        // With saving on, this build's kinds are kept, and the next build lays the same kinds.
        Game.Build();
        List<string> saved = Game.Kinds();
        Vector3 end = Data.RoadTiles[200].RoadPrefab.position;
        Game.Build();
        Assert.Equal(200, saved.Count);
        Assert.Equal(saved, Game.Kinds());
        // The same kinds give the same end position, to rounding.
        Game.Near(end, Data.RoadTiles[200].RoadPrefab.position);
    }

    [Fact]
    public void BuildsTheDefaultLevelWhenRandomizeIsOff()
    {
        Game.Start(randomize: false);
        // These are the 20 kinds of the fixed level, from id 1 onward.
        Assert.Equal("StraightFlat StraightSteepDown StraightFlat StraightFlat StraightFlat StraightFlat StraightFlat SharpLeftSteepDown "
            + "StraightFlat StraightFlat SharpLeftSteepDown StraightFlat StraightSteepUp StraightSteepDown SharpLeftSteepDown "
            + "StraightFlat StraightFlat StraightFlat StraightFlat StraightFlat", string.Join(" ", Game.Kinds()));
    }

    // The end of a tile in its own frame, as its text file has it
    private static Vector3 End(DirectionSlopeTuple kind)
    {
        // The file holds x, y and z on three lines, parsed with the current culture.
        float[] end = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/TxtFiles/" + kind + ".txt")).Select(float.Parse).ToArray();
        return new Vector3(end[0], end[1], end[2]);
    }
}
