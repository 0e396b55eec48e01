/*
 * Holds the game's shared static state and loads one RoadData per road-tile kind. LoadResources
 * walks every DirectionSlopeTuple field and calls AddRoadData, which calls LoadPrefabFromFile.
 * That method reads three coordinates from a text asset and finds a prefab under Prefabs, or else
 * builds a hidden, collider-equipped instance from Models. It stores the vector with the tile's
 * own turn, from GetTurnRotation, undone. LoadResources must run before anything reads RoadDatas,
 * and the tuple fields fill DirectionSlopeTuples as soon as the class's static initializers run.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Every member is static, so the values are shared by every script and are not tied to any
/// instance of this component.
/// </summary>
public class Data : MonoBehaviour
{
    /// <summary>
    /// Has no initializer of its own. The DirectionSlopeTuple constructor creates it on first use
    /// and appends each non-Test tuple, so the 35 fields below fill it in declaration order;
    /// RandomTile picks from it uniformly.
    /// </summary>
    public static List<DirectionSlopeTuple> DirectionSlopeTuples;
    /// <summary>
    /// Keyed by tuple. Each call to LoadResources replaces it with a new dictionary holding 35
    /// entries, and LevelBuilderScript rotates the VectorLength of every entry in place as tiles
    /// are added and removed.
    /// </summary>
    public static Dictionary<DirectionSlopeTuple, RoadData> RoadDatas;

    /// <summary>
    /// DeathScript prints Score and compares it with the stored high score when the vehicle dies.
    /// </summary>
    public static float Score = 0;
    public static int TilesPassed = 0;
    public static float PointsPerTile;

    public static float VehicleSpeed;
    public static bool Paused = false;

	/// <summary>
	/// Static initializers run in textual order, so each of these constructor calls adds its tuple
	/// to DirectionSlopeTuples while the class is being initialized.
	/// </summary>
	public static DirectionSlopeTuple Straight_Flat = new DirectionSlopeTuple(Directions.Straight, Slopes.Flat);
	public static DirectionSlopeTuple Straight_Up = new DirectionSlopeTuple(Directions.Straight, Slopes.Up);
	public static DirectionSlopeTuple Straight_SteepUp = new DirectionSlopeTuple(Directions.Straight, Slopes.SteepUp);
	public static DirectionSlopeTuple Straight_Down = new DirectionSlopeTuple(Directions.Straight, Slopes.Down);
	public static DirectionSlopeTuple Straight_SteepDown = new DirectionSlopeTuple(Directions.Straight, Slopes.SteepDown);

	public static DirectionSlopeTuple SmallLeft_Flat = new DirectionSlopeTuple (Directions.SmallLeft, Slopes.Flat);
    public static DirectionSlopeTuple SmallLeft_Up = new DirectionSlopeTuple(Directions.SmallLeft, Slopes.Up);
    public static DirectionSlopeTuple SmallLeft_SteepUp = new DirectionSlopeTuple(Directions.SmallLeft, Slopes.SteepUp);
    public static DirectionSlopeTuple SmallLeft_Down = new DirectionSlopeTuple(Directions.SmallLeft, Slopes.Down);
    public static DirectionSlopeTuple SmallLeft_SteepDown = new DirectionSlopeTuple(Directions.SmallLeft, Slopes.SteepDown);

    public static DirectionSlopeTuple WideLeft_Flat = new DirectionSlopeTuple(Directions.WideLeft, Slopes.Flat);
    public static DirectionSlopeTuple WideLeft_Up = new DirectionSlopeTuple(Directions.WideLeft, Slopes.Up);
    public static DirectionSlopeTuple WideLeft_SteepUp = new DirectionSlopeTuple(Directions.WideLeft, Slopes.SteepUp);
    public static DirectionSlopeTuple WideLeft_Down = new DirectionSlopeTuple(Directions.WideLeft, Slopes.Down);
    public static DirectionSlopeTuple WideLeft_SteepDown = new DirectionSlopeTuple(Directions.WideLeft, Slopes.SteepDown);

    public static DirectionSlopeTuple SmallRight_Flat = new DirectionSlopeTuple(Directions.SmallRight, Slopes.Flat);
    public static DirectionSlopeTuple SmallRight_Up = new DirectionSlopeTuple(Directions.SmallRight, Slopes.Up);
    public static DirectionSlopeTuple SmallRight_SteepUp = new DirectionSlopeTuple(Directions.SmallRight, Slopes.SteepUp);
    public static DirectionSlopeTuple SmallRight_Down = new DirectionSlopeTuple(Directions.SmallRight, Slopes.Down);
    public static DirectionSlopeTuple SmallRight_SteepDown = new DirectionSlopeTuple(Directions.SmallRight, Slopes.SteepDown);

    public static DirectionSlopeTuple WideRight_Flat = new DirectionSlopeTuple(Directions.WideRight, Slopes.Flat);
    public static DirectionSlopeTuple WideRight_Up = new DirectionSlopeTuple(Directions.WideRight, Slopes.Up);
    public static DirectionSlopeTuple WideRight_SteepUp = new DirectionSlopeTuple(Directions.WideRight, Slopes.SteepUp);
    public static DirectionSlopeTuple WideRight_Down = new DirectionSlopeTuple(Directions.WideRight, Slopes.Down);
    public static DirectionSlopeTuple WideRight_SteepDown = new DirectionSlopeTuple(Directions.WideRight, Slopes.SteepDown);

    public static DirectionSlopeTuple SharpRight_Flat = new DirectionSlopeTuple(Directions.SharpRight, Slopes.Flat);
    public static DirectionSlopeTuple SharpRight_Up = new DirectionSlopeTuple(Directions.SharpRight, Slopes.Up);
    public static DirectionSlopeTuple SharpRight_SteepUp = new DirectionSlopeTuple(Directions.SharpRight, Slopes.SteepUp);
    public static DirectionSlopeTuple SharpRight_Down = new DirectionSlopeTuple(Directions.SharpRight, Slopes.Down);
    public static DirectionSlopeTuple SharpRight_SteepDown = new DirectionSlopeTuple(Directions.SharpRight, Slopes.SteepDown);

    public static DirectionSlopeTuple SharpLeft_Flat = new DirectionSlopeTuple(Directions.SharpLeft, Slopes.Flat);
    public static DirectionSlopeTuple SharpLeft_Up = new DirectionSlopeTuple(Directions.SharpLeft, Slopes.Up);
    public static DirectionSlopeTuple SharpLeft_SteepUp = new DirectionSlopeTuple(Directions.SharpLeft, Slopes.SteepUp);
    public static DirectionSlopeTuple SharpLeft_Down = new DirectionSlopeTuple(Directions.SharpLeft, Slopes.Down);
    public static DirectionSlopeTuple SharpLeft_SteepDown = new DirectionSlopeTuple(Directions.SharpLeft, Slopes.SteepDown);


	/// <summary>
	/// Yaw angles in degrees about Vector3.up, read by GetTurnRotation. Positive values turn right
	/// and negative values turn left, and the size of the angle depends on the slope.
	/// </summary>
	public static float SmallRightDegrees = 48;
    public static float SmallRight_UpDegrees = 47.7f;
	public static float SmallRight_SteepDegrees = 54.7f;
	public static float WideRightDegrees = 90;
    public static float SmallLeftDegrees = -47.7f;
    public static float SmallLeft_SteepDegrees = -54.7f;
	public static float WideLeftDegrees = -90;


    /// <summary>
    /// Keyed by consecutive ids from LowestTileId to HighestTileId inclusive. LevelBuilderScript
    /// loops over that range and resets both bounds to 1 when it clears a level.
    /// </summary>
    public static Dictionary<int, RoadTile> RoadTiles = new Dictionary<int, RoadTile>();
    public static int LowestTileId = 1;
    public static int HighestTileId = 1;

    public static Vector3 initCameraPosition = new Vector3(-1.96f, 2.29f, -7.86f);


	/// <summary>
	/// Call this once before building any level, because TileNearby and DestroyLevel index
	/// RoadDatas by tuple. Calling it again reloads all 35 entries from the asset files.
	/// </summary>
	public static void LoadResources()
    {
        RoadDatas = new Dictionary<DirectionSlopeTuple, RoadData>();
        AddRoadData(Straight_Flat);
        AddRoadData(Straight_Up);
        AddRoadData(Straight_SteepUp);
        AddRoadData(Straight_Down);
        AddRoadData(Straight_SteepDown);

        AddRoadData(SmallLeft_Flat);
        AddRoadData(SmallLeft_Up);
		AddRoadData(SmallLeft_Down);
		AddRoadData(SmallLeft_SteepUp);
		AddRoadData(SmallLeft_SteepDown);

        AddRoadData(WideLeft_Flat);
        AddRoadData(WideLeft_Up);
        AddRoadData(WideLeft_Down);
        AddRoadData(WideLeft_SteepUp);
        AddRoadData(WideLeft_SteepDown);

        AddRoadData(SmallRight_Flat);
        AddRoadData(SmallRight_Up);
        AddRoadData(SmallRight_Down);
        AddRoadData(SmallRight_SteepUp);
        AddRoadData(SmallRight_SteepDown);

        AddRoadData(WideRight_Flat);
        AddRoadData(WideRight_Up);
        AddRoadData(WideRight_SteepUp);
        AddRoadData(WideRight_Down);
        AddRoadData(WideRight_SteepDown);

        AddRoadData(SharpRight_Flat);
        AddRoadData(SharpRight_Up);
        AddRoadData(SharpRight_Down);
        AddRoadData(SharpRight_SteepUp);
        AddRoadData(SharpRight_SteepDown);

        AddRoadData(SharpLeft_Flat);
        AddRoadData(SharpLeft_Up);
        AddRoadData(SharpLeft_Down);
        AddRoadData(SharpLeft_SteepUp);
        AddRoadData(SharpLeft_SteepDown);
    }

	// Helper function for LoadResources
	private static void AddRoadData(DirectionSlopeTuple directionSlope)
	{
        // Dictionary.Add throws if the key is already present, so each tuple may appear only once
        // per LoadResources call.
        RoadDatas.Add(directionSlope, LoadPrefabFromFile(directionSlope));
	}

    /// <summary>
    /// Gets the prefab and vector length from a txt file. Example file: SmallLeftFlat.txt
    /// </summary>
	private static RoadData LoadPrefabFromFile(DirectionSlopeTuple directionSlope)
    {
        // These text file names were built using DirectionSlopeTuple's ToString method
        TextAsset textAsset = Resources.Load("TxtFiles/" + directionSlope, typeof(TextAsset)) as TextAsset;

        // The asset must hold the X, Y and Z of the tile's end vector on its first three lines, in
        // that order.
        StringReader reader = new StringReader(textAsset.text);

        if (reader == null)
        {
            Debug.Log(directionSlope + " not found or not readable");
        }
        else
        {
            // A prefab asset with the same name, such as Prefabs/SmallLeftFlat, takes priority
            // over the model.
            GameObject prefab = LoadPrefab(directionSlope.ToString());
            
            if (prefab == null)                                        // Prefab does not exist:
            {
                // Fallback: the model comes from Resources/Models, and a live scene copy of it is
                // made to act as the template.
                GameObject model = Resources.Load("Models/" + directionSlope, typeof(GameObject)) as GameObject;

                // Instantiate the model with a collider
                GameObject inst = Instantiate(model) as GameObject;
				// The MeshCollider is added to the template, so every copy made from it carries
				// the collider too.
				inst.AddComponent<MeshCollider>();

				// DestroyImmediate removes the Animator at once, before the object is handed out
				// as a template. Destroy would only take effect at the end of the frame.
				DestroyImmediate(inst.GetComponent<Animator>());

                // Keep the instance, hidden, as the prefab
                inst.SetActive(false);
                // The inactive scene instance stands in for an asset prefab, and it stays in the
                // scene for as long as it is kept.
                prefab = inst;
            }

			// Read vector length from text file.
			float X = (float) double.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
			// InvariantCulture fixes '.' as the decimal separator on every device locale. If a
			// line is missing, ReadLine returns null and double.Parse throws
			// ArgumentNullException.
			float Y = (float) double.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
			float Z = (float) double.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);

            /*
             * We use double.Parse instead of float.Parse because of this reported Unity bug:
             * http://forum.unity3d.com/threads/float-parse-problems.73604/
             */

			// Create a vector length out of the three coordinates
            Vector3 vectorLength = Quaternion.Inverse(GetTurnRotation(directionSlope)) * new Vector3(X, Y, Z);

            // The stored vector is the file's vector with this tile's own yaw removed. For
            // WideRight_Flat (90°), a file vector of (10,0,0) is stored as (0,0,10).
            return new RoadData(prefab, vectorLength);
        }

        return null;
    }

    /// <summary>
    /// Chooses a yaw from the direction and, for small turns, from the slope. SmallLeft gives -54.7
    /// when steep and -47.7 otherwise. SmallRight gives 47.7 for Up or Down, 54.7 when steep and 48
    /// when Flat. Wide and Sharp turns give ±90 for any slope.
    /// </summary>
    public static Quaternion GetTurnRotation(DirectionSlopeTuple directionSlope)
    {
		if (directionSlope.Direction == Directions.SmallLeft)
		{
			if (directionSlope.Slope == Slopes.SteepDown || directionSlope.Slope == Slopes.SteepUp)
			{
				return Quaternion.AngleAxis(SmallLeft_SteepDegrees, Vector3.up);
			}
			else
			{
				return Quaternion.AngleAxis(SmallLeftDegrees, Vector3.up);
			}
		}
		else if (directionSlope.Direction == Directions.WideLeft)
        {
			 return Quaternion.AngleAxis(WideLeftDegrees, Vector3.up);
        }
        else if (directionSlope.Direction == Directions.SmallRight)
        {
            if (directionSlope.Slope == Slopes.Up || directionSlope.Slope == Slopes.Down)
            {
                return Quaternion.AngleAxis(SmallRight_UpDegrees, Vector3.up);
            }
            else if (directionSlope.Slope == Slopes.SteepDown || directionSlope.Slope == Slopes.SteepUp)
            {
                return Quaternion.AngleAxis(SmallRight_SteepDegrees, Vector3.up);
            }
            else
            {
                return Quaternion.AngleAxis(SmallRightDegrees, Vector3.up);
            }
        }
        else if (directionSlope.Direction == Directions.WideRight)
        {
            return Quaternion.AngleAxis(WideRightDegrees, Vector3.up);
        }
        else if (directionSlope.Direction == Directions.SharpRight)
        {
            // Sharp turns use literal ±90 rather than the Wide fields, so editing WideRightDegrees
            // or WideLeftDegrees does not change them.
            return Quaternion.AngleAxis(90, Vector3.up);
        }
        else if (directionSlope.Direction == Directions.SharpLeft)
        {
            return Quaternion.AngleAxis(-90, Vector3.up);
        }
        else
        {
            // Straight, and any direction not listed above, applies no turn.
            return Quaternion.identity;
        }
    }

    private static GameObject LoadPrefab(string prefabName)
    {
        GameObject prefab = null;

        // Resources.Load will be looking for objects in the project that are in a folder called Resources
        prefabName = "Prefabs/" + prefabName;

		// If prefab does not exist, Resources.Load simply returns null.
		try
		{
			// The 'as' cast also yields null when the asset exists but is not a GameObject.
			prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		}
		catch (UnityException)
		{
		}

		// A null result makes LoadPrefabFromFile fall back to building the template from the
		// model.
		return prefab;
	}
}
