using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep static state: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the example starts it, frame by frame, with keys pressed
public static class Game
{
    // The scene as the example makes it, its scripts awake, the static state as a new run has it
    public static void Load(bool randomize = true)
    {
        // Static state outlives each test, so it is reset here before the scene loads.
        Data.RoadTiles.Clear();
        Data.LowestTileId = Data.HighestTileId = 1;
        Data.Paused = VehicleScript.Dead = VehicleScript.Run = false;
        LevelBuilderScript.Randomize = randomize;
        LevelBuilderScript.SaveRandomized = false;
        Scene.Load();
    }

    // Up to the start screen
    public static void Start(bool randomize = true)
    {
        Load(randomize);
        Until(() => Find<GUIText>("Title").enabled);
    }

    // From the start screen: a ride at the speed of that key
    public static void Ride(string speed)
    {
        Press("return");
        Press(speed);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    // Frames until the condition holds, at most a minute of them
    public static void Until(Func<bool> condition)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < 3600, "still waiting after a minute");
            Engine.Frame();
        }
    }

    // A key held for one frame
    public static void Press(string key)
    {
        Input.SetKey(key, true);
        Engine.Frame();
        // The key is released after the frame, so it counts as held in that one frame only.
        Input.SetKey(key, false);
    }

    // What the game prints meanwhile
    public static string Output(Action play)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            play();
        }
        finally
        {
            // Restored in finally, so a failed assertion does not leave the console redirected for
            // later tests.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static Transform Vehicle { get { return GameObject.FindGameObjectWithTag("Player").transform; } }

    // A level built as FaderScript builds it
    public static void Build()
    {
        IEnumerator build = LevelBuilderScript.DoBuild();
        // Runs the coroutine to its end at once, with no frames between its steps.
        while (build.MoveNext())
        {
        }
    }

    // The kinds of the level's tiles, by id
    public static List<string> Kinds()
    {
        // The count is Highest - Lowest + 1, so ids 1 to 200 give 200 kinds. A missing id in
        // between throws.
        return Enumerable.Range(Data.LowestTileId, Data.HighestTileId - Data.LowestTileId + 1)
            .Select(id => Data.RoadTiles[id].DirectionSlope.ToString()).ToList();
    }

    public static void Near(Vector3 expected, Vector3 actual)
    {
        // Rotations round off a little, so the vectors need only agree within 0.01.
        Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", was " + actual);
    }
}
