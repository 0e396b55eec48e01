using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//
// Used to build the level we will be traveling on
//
public class LevelBuilderScript : MonoBehaviour
{
    //
    // Randomize is used as default check of the checkbox in GUI
	//
    public static bool Randomize = true;

    //
    // SaveRandomized is a checkbox that is used
    // BEFORE starting the build process in the GUI
    // If the checkbox is checked, SaveRandomized is set to true.
    //
    public static bool SaveRandomized = false;

    // Set once a randomized level was built
    private static bool LevelBuilt = false;

    // 
    // The randomized level, saved when SaveRandomized was checked
    //
    private static List<DirectionSlopeTuple> OriginalRandomLevel =
                                    new List<DirectionSlopeTuple>();


    /// <summary>
    /// Destroys all GameObjects that were flagged as being part of a level
    /// </summary>
    private static void DestroyLevel()
    {
        if (Data.RoadTiles.Count == 0)
        {
            return;
        }

        // Every id in the range must be present, or the lookup throws KeyNotFoundException.
        for (int i = Data.LowestTileId; i <= Data.HighestTileId; i++)
        {
            GameObject.Destroy(Data.RoadTiles[i].RoadPrefab.gameObject);
        }

        // Turn all RoadData VectorLengths back to the heading a level starts with
        RoadTile lastTile = Data.RoadTiles[Data.HighestTileId];
        // VectorLengths are rotated in place as tiles are laid. The inverse of the last tile's
        // rotation times its turn undoes that accumulated heading, returning each one to its
        // load-time orientation.
        Quaternion heading = Quaternion.Inverse(lastTile.RoadPrefab.rotation * Data.GetTurnRotation(lastTile.DirectionSlope));
        foreach (RoadData roadData in Data.RoadDatas.Values)
        {
            roadData.VectorLength = heading * roadData.VectorLength;
        }
        
        // The ids reset to 1, matching their starting values in Data, so the next build numbers
        // its tiles from the start.
        Data.RoadTiles.Clear();
        Data.LowestTileId = 1;
        Data.HighestTileId = 1;
    }

    //
    // This function is called from FaderScript two times:
    // 1. at the start of a new game
    // 2. At the end of a ride
    //
    public static IEnumerator DoBuild()
    {
        DestroyLevel();

        // Unless a saved randomized level is to be repeated:
        if (!LevelBuilt || !SaveRandomized)
        {
            // If Randomize was checked:
            if (Randomize)
            {
                // We are starting to build the level from scratch.

                int successCount = 0;
                int tileCount = 200;                // 200 tiles are being placed
                int progressPercent = 0;
                int lastPercent = 0;
                
                do
                {
                    if (RandomTile() == true)
                    {
						successCount++;
                        // For example, 37 of 200 placed gives 18%. Progress is only reported when
                        // it rises, so backtracking never moves the bar back.
                        progressPercent = (int)(((float)successCount / tileCount) * 100);
                        if (progressPercent > lastPercent)
                        {
                            lastPercent = progressPercent;
                            LoadingScript.SetProgress(progressPercent);
                        }
                    }
					else                           // If this is the case, the tile could not be placed
					{
						// RandomTile removed three tiles on failure, so the count drops by three
						// to match and those tiles are placed again.
						successCount -= 3;         // The last 3 tiles were deleted; retry
					}

                    yield return null;
                }
                // Stop when 200 tiles are placed
                while (successCount < tileCount);   

				// Here we save this randomization process so it can be repeated in the next level
				if (SaveRandomized == true)
				{
		            foreach (KeyValuePair<int, RoadTile> roadTile in Data.RoadTiles)
		            {
		                // Each placed tile's tuple is recorded; the replay branch builds tiles
		                // from this list in order.
		                OriginalRandomLevel.Add(roadTile.Value.DirectionSlope);
		                yield return null;
		            }
		            LevelBuilt = true;
				}

                // This ends the build here, so the replay and default branches below do not also
                // run.
                yield break;
            }
        }

        // Here we just follow the saved path of a randomized level
        if (SaveRandomized)
        {
            foreach (DirectionSlopeTuple d in OriginalRandomLevel)
            {
                // A recorded level is replayed through the RoadTile constructor directly, with no
                // overlap check.
                new RoadTile(d);
                yield return null;
            }
        }

        // If randomization is off, just build the default level
		else if (!Randomize)
		{
			DestroyLevel();

			// This is a fixed layout of 20 tiles, all placed within one frame with no yields.
			NewTile(Data.Straight_Flat);
			NewTile(Data.Straight_SteepDown);
			NewTile(Data.Straight_Flat);
			NewTile(Data.Straight_Flat);
			NewTile(Data.Straight_Flat);
			NewTile(Data.Straight_Flat);
			NewTile(Data.Straight_Flat);
			NewTile(Data.SharpLeft_SteepDown);
			NewTile(Data.Straight_Flat);
			NewTile(Data.Straight_Flat);
			NewTile(Data.SharpLeft_SteepDown);
			NewTile(Data.Straight_Flat);
			NewTile(Data.Straight_SteepUp);
			NewTile(Data.Straight_SteepDown);
			NewTile(Data.SharpLeft_SteepDown);
			NewTile(Data.Straight_Flat);
			NewTile(Data.Straight_Flat);
			NewTile(Data.Straight_Flat);
			NewTile(Data.Straight_Flat);
			NewTile(Data.Straight_Flat);
		}
    }

    // Helper function
    public static void BuildLevel()
    {
        if (Randomize == true)
        {
            // The build is started without waiting for it; with Randomize off, nothing is built
            // here.
            StaticCoroutine.DoCoroutine(DoBuild());
        }
        else
        {
            // Reject
        }
    }

    //
    // This function randomizes a RoadTile.
    // Returns true on success, false on failure
    public static bool RandomTile()
    {
        // Try to randomize to a new tile for 200 times.
        for(int m = 0; m < 200; m++)
        {
            // Random.Range with ints excludes the upper bound, so every index drawn is valid for a
            // non-empty list.
            DirectionSlopeTuple d = Data.DirectionSlopeTuples[UnityEngine.Random.Range(
                                        0, Data.DirectionSlopeTuples.Count)];

            // Determine wether this tile has to be reset because it is too close to other tile:
            if (NewTile(d) == true)
            {
                // We keep the new random tile, because it does not interfere with other tiles
                return true;
            }

            // Else try again
        }

        // If it does not find a tile in range for 200 retries:
        // Step back 3 tiles and retry!
        for(int m = 0; m < 3; m++)
        {
            // This needs at least three tiles above LowestTileId. Each deleted tile also lowers
            // HighestTileId, keeping the id range contiguous.
            Data.RoadTiles[Data.HighestTileId].Delete();
            Data.HighestTileId--;
        }

        return false;
    }

    //
    // This function gets a new direction-slope tuple and
    // creates a new RoadTile out of it
    // Returns false when tile is too close to other tiles
    // Returns true on success
    public static bool NewTile(DirectionSlopeTuple directionSlope)
    {
        // First assign dictionary to a local variable for accessing it faster
        Dictionary<int, RoadTile> roadTiles = Data.RoadTiles;
        
		// Take care of being at the very first roadTile that is being placed
		if (roadTiles.Count < 1)
        {
            // The first tile has nothing to overlap, so it is always kept.
            new RoadTile(directionSlope);
            return true;
        }

        // At this point, roadTiles.Count >= 1

		// Build a candidate road tile
        RoadTile newRoadTile = new RoadTile(directionSlope);

        // If the candidate road tile is too close to other road tiles:
        if (TileNearby(newRoadTile) == true)
        {
			// Destroy the tile candidate. Bye.
			newRoadTile.Delete();

			// Step back the next tile:
            Data.HighestTileId--;    // Undo incrementing done by RoadTile constructor

			// And back to the randomization process.
            return false;
        }

		return true;
    }

    //
    // This function takes a tile and checks if the tile we want to create
    // is overlapping with another tile. It returns false if no collision is happening
    //
    private static bool TileNearby(RoadTile roadTile)
    {
        // Create a new GameObject at the end of the road tile we want to create:
        GameObject o = new GameObject();
        Dictionary<int, RoadTile> roadTiles = Data.RoadTiles;
        // The probe sphere sits where the candidate tile ends, which is its position plus the
        // current VectorLength for its tuple; a radius of 4 sets how close two tiles may come.
        o.transform.position = roadTile.RoadPrefab.localPosition + Data.RoadDatas[roadTile.DirectionSlope].VectorLength;
        
        // We take a sphere as a collider with the new GameObject
        SphereCollider sc = o.AddComponent<SphereCollider>();
        
        // The radius of the sphere collider is defined here
        sc.radius = 4f;

		// Check all RoadTiles from Data, if they are overlapping with the sphere collider object we created
        for (int i = Data.LowestTileId; i < Data.HighestTileId - 2; i++)
        {                                  // -2 to prevent the sphere collider object of overlapping with the road tile it was created from 
            // Only ids from LowestTileId to HighestTileId - 3 are tested; for example, with ids
            // 1..10 only tiles 1..7 are checked, so the newest tiles never count as overlaps.
            if (sc.bounds.Intersects(roadTiles[i].RoadPrefab.collider.bounds))
            {
                Destroy(o);
                return true;
            }
        }

        // No collision! Destroy the game object. Bye.
        Destroy(o);
        return false;
    }

    /// <summary>
    /// Removes the last RoadTile from the dictionary and turns all RoadData VectorLengths back one turn
    /// </summary>
    public static void DeleteLastRoadTile(DirectionSlopeTuple directionSlope)
    {
        Data.RoadTiles.Remove(Data.HighestTileId);    // Remove last element in dictionary

        // Turn back one turn, set all RoadData VectorLengths accordingly
        Quaternion lastTurn = Quaternion.Inverse(Data.GetTurnRotation(directionSlope));
        foreach (var roadData in Data.RoadDatas)
        {
            roadData.Value.VectorLength = lastTurn * roadData.Value.VectorLength;
        }
    }


    //
    // Checks with a raycast whether there is something in front of the new road tile
    //
    private bool RoadsIntersect(RoadTile newRoadTile)
    {
        return Physics.Raycast(newRoadTile.RoadPrefab.position,
            newRoadTile.EndRotation, 26f);
    }

    private class Coroutine
    {
        public static MonoBehaviour coroutine = new GameObject().AddComponent<MonoBehaviour>();
    }
}
