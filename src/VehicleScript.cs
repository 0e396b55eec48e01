/*
 * Drives a vehicle along a chain of numbered road tiles. Each frame, two short rays cast downward
 * from either side find the tile below. The vehicle is snapped to that tile's height and tilt, and
 * the tile id it is on is tracked to award points, show a backwards warning, and add a new tile
 * while destroying the oldest. With no ground below, it drops by Gravity and casts along its fall
 * path; if nothing is found for over a second it dies. Steering comes from the mouse or the keys,
 * then LateUpdate places the camera using the offset captured in Start. Most state is static, so
 * TurnOnLights and TurnOnPropulsion need Start to have filled their arrays, and Reset does nothing
 * until vehicle is set.
 */
using System;
using UnityEngine;

public enum Directions { Straight, SmallRight, WideRight, SmallLeft, WideLeft, SharpLeft, SharpRight, Test }
public enum Slopes { Flat, Up, Down, SteepUp, SteepDown, Test }

public class VehicleScript : MonoBehaviour
{
    public float RotationSpeed;
    public bool FollowCamera;
    public float Gravity;
    public bool MouseControl;
    public float MouseSensitivity;
    public float MaxRotationSpeed;
    public float cameraAngleX;
    /// <summary>
    /// Gates both Update and LateUpdate; Update also needs the game to be unpaused and the vehicle
    /// not Dead.
    /// </summary>
    public static bool Run;

    private float downVelocity;
    private Vector3 lastMousePosition;
    private GameObject starParticles;
    private static ParticleEmitter[] outerCores;
    private static Light[] lights;
    private static float rotationX;
    private GUIText scoreGUI;
    private GUIText backwardsGUI;
    private GUIText tilesPassedGUI;
    /// <summary>
    /// Seconds spent with no ground below or along the fall path; set back to 0 when ground is
    /// found. Above 0.1 it plays the scream and blocks sharp turns, and above 1 it kills the
    /// vehicle.
    /// </summary>
    private static float fallTimeToDeath;
    public static bool Dead;

    //Number of Futuristic road tiles after which the new ones will appear
    private int backTilesAmount = 50;
    /// <summary>
    /// Records whether the left ray hit at the last tile change; the backwards check compares it
    /// with the current hit.
    /// </summary>
    private static bool LastRayHitWasLeft;
    private Vector3 cameraOffset;
    private Transform mainCamera;
    private static Vector3 startLocation;
    private static Quaternion originalRotation;
    private static Transform vehicle;
    private static int CurrentRoadId;
    private SoundFXScript soundFX;
    public int NumberOfTiles { get; set; }

    // Use this for initialization
    void Start()
    {
  
        mainCamera = GameObject.Find("Main Camera").transform;
        // Taken before the vehicle is moved to startLocation, so the offset reflects where the
        // vehicle and camera were placed in the scene.
        cameraOffset = mainCamera.position - transform.position;
        startLocation = new Vector3(1, 0.3f, 1);
        vehicle = gameObject.transform;

        vehicle.position = startLocation;
        downVelocity = 0;

        starParticles = GameObject.Find("Star Particles");
        // The base rotation that mouse yaw is applied on top of; sharp turns and Reset replace it.
        originalRotation = vehicle.localRotation;
        rotationX = 0;
        backwardsGUI = GameObject.Find("BackwardsGUI").GetComponent<GUIText>();
        tilesPassedGUI = GameObject.Find("TilesGUI").GetComponent<GUIText>();
        scoreGUI = GameObject.Find("ScoreGUI").GetComponent<GUIText>();
        scoreGUI.text = "Score: " + Data.Score;
        soundFX = GameObject.Find("FX").GetComponent<SoundFXScript>();
        lights = GetComponentsInChildren<Light>();
        outerCores = GetComponentsInChildren<ParticleEmitter>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Run && !Data.Paused && !Dead)
        {
            Vector3 vehiclePosition = transform.position;
            // Every bit except bit 9 is set, so the rays hit all layers but layer 9.
            int layerMask = ~(1 << 9); //Ignores Layer 9 only

            // Ray origins sit one unit above the vehicle and 0.35 units to each side of it.
            Vector3 leftPos = transform.position + 1 * Vector3.up - 0.35f * transform.right;
            Vector3 rightPos = transform.position + 1 * Vector3.up + 0.35f * transform.right;

            // Rotating forward by 90 degrees about the right axis gives the vehicle's own down
            // direction, so the rays follow the road's tilt rather than world down.
            Vector3 fwd = (Quaternion.AngleAxis(90, transform.right) * transform.forward).normalized;
            RaycastHit leftHit;
            RaycastHit rightHit;
            bool leftHasHit = Physics.Raycast(leftPos, fwd, out leftHit, 2f, layerMask);
            bool rightHasHit = Physics.Raycast(rightPos, fwd, out rightHit, 2f, layerMask);

            if (leftHasHit || rightHasHit)
            {
                //if vehicle has just landed after a fall
                if (DeathScript.DeathAnimationRunning())
                {
                    DeathScript.StopDeathAnimation();
                }

                // A side that missed gets int.MaxValue, so the ids only match when both rays hit
                // the same tile.
                int leftHitId = leftHasHit ? GetRoadId(leftHit.transform.name) : int.MaxValue;
                int rightHitId = rightHasHit ? GetRoadId(rightHit.transform.name) : int.MaxValue;
                if (leftHitId == rightHitId && leftHitId != CurrentRoadId)
                {
                    backwardsGUI.enabled = false;
                    int hitId = leftHitId;

                    // The vehicle is flagged as going backwards when the new tile has a lower id
                    // and the same side pattern hit as at the last change.
                    if (hitId < CurrentRoadId && LastRayHitWasLeft == leftHasHit)
                    {
                        backwardsGUI.enabled = true;
                    }

                    // Points are given once per tile, and only when moving to a higher id.
                    if (!Data.RoadTiles[hitId].Visited && hitId > CurrentRoadId)
                    {
                        Data.Score += Data.PointsPerTile;
                        scoreGUI.text = "Score: " + Data.Score;
                        Data.RoadTiles[hitId].Visited = true;
                        Data.TilesPassed++;
                        tilesPassedGUI.text = "Tiles Passed: " + Data.TilesPassed;
                    }

                    // With the threshold at 50, moving onto tile 51 or higher adds one tile and
                    // removes the lowest one, which keeps the count of tiles steady.
                    if (hitId > backTilesAmount)
                    {
                        //if no futuristic road piece appears (for whatever weird reason)
                        while (!LevelBuilderScript.RandomTile())
                        {
                        }

                        Destroy(Data.RoadTiles[Data.LowestTileId].RoadPrefab.gameObject);
                        Data.RoadTiles.Remove(Data.LowestTileId);
                        Data.LowestTileId++;
                    }
                    CurrentRoadId = hitId;
                    LastRayHitWasLeft = leftHasHit;
                }

                // The left hit is preferred for height and tilt when both rays hit.
                RaycastHit hit = leftHasHit ? leftHit : rightHit;

                Transform roadPiece = hit.transform;
                // The 0.3 clearance matches the y of startLocation.
                vehicle.position = new Vector3(vehiclePosition.x, hit.point.y + 0.3f, vehiclePosition.z);
                Quaternion newRotation = Quaternion.Euler(roadPiece.rotation.eulerAngles.x, vehicle.rotation.eulerAngles.y, roadPiece.rotation.eulerAngles.z);
                // The blend factor is deltaTime times 20; at 60 fps that is about 0.33, so the
                // tilt eases toward the road over a few frames.
                vehicle.rotation = Quaternion.Lerp(vehicle.rotation, newRotation, Time.deltaTime * 20);
            }
            else
            {
                if (fallTimeToDeath > 0.1f)
                {
                    soundFX.PlayScream();
                }
                // In case the vehicle has no ground below it, it starts to fall
                vehicle.position -= new Vector3(0, Gravity, 0);
                vehicle.Translate(Vector3.forward * Time.deltaTime * Data.VehicleSpeed);

                // Casts along one frame's fall displacement, up to 30 units, to see whether ground
                // lies on the path the vehicle is falling along.
                Vector3 distToDisappear = -new Vector3(0, Gravity, 0) + vehicle.forward * Time.deltaTime * Data.VehicleSpeed;
                Vector3 leftFallPos = transform.position + 1 * Vector3.up - 0.35f * transform.right;
                Vector3 rightFallPos = transform.position + 1 * Vector3.up + 0.35f * transform.right;

                leftHasHit = Physics.Raycast(leftFallPos, distToDisappear, out leftHit, 30, layerMask);
                rightHasHit = Physics.Raycast(rightFallPos, distToDisappear, out rightHit, 30, layerMask);

                if (leftHasHit || rightHasHit)
                {
                    fallTimeToDeath = 0;
                }
                else
                {
                    // Called every frame while nothing is found; landing again stops it at the top
                    // of the hit branch.
                    DeathScript.DoDeathAnimation();

                    fallTimeToDeath += Time.deltaTime;

                    if (fallTimeToDeath > 1f && !Dead)
                    {
                        Dead = true;
                        DeathScript.Die();
                        // Returning skips steering and forward movement for the frame of death.
                        return;
                    }
                }
            }

            //for Mouse Control Input
            if (MouseControl)
            {
                // A sharp turn is 90 degrees, and it becomes the new base rotation with the mouse
                // yaw cleared. It is refused once the fall has lasted 0.1 seconds.
                if (Input.GetKeyDown("a") && fallTimeToDeath < 0.1f)
                {
                    vehicle.Rotate(0, -90, 0);
                    originalRotation = vehicle.localRotation;
                    rotationX = 0;
                    soundFX.PlaySharpTurn();
                }
                else if (Input.GetKeyDown("d") && fallTimeToDeath < 0.1f)
                {
                    vehicle.Rotate(0, 90, 0);
                    originalRotation = vehicle.localRotation;
                    rotationX = 0;
                    soundFX.PlaySharpTurn();
                }
                else
                {
                    // rotationX builds up mouse movement, so the yaw stays absolute relative to
                    // originalRotation rather than being added per frame.
                    rotationX += Input.GetAxis("Mouse X") * MouseSensitivity;
                    Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
                    vehicle.localRotation = originalRotation * xQuaternion;
                }
            }
            //For Windows Input
            else
            {
                // Holding a or d turns by RotationSpeed degrees per frame. Each arrow key press
                // turns 90 degrees once. rotationX is cleared after use because it is shared with
                // mouse mode.
                if (Input.GetKey("a"))
                {
                    rotationX = -RotationSpeed;
                }
                else if (Input.GetKey("d"))
                {
                    rotationX = RotationSpeed;
                }
                else if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    rotationX = -90;
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    rotationX = 90;
                } 
                vehicle.Rotate(0, rotationX, 0);
                rotationX = 0;
            }

            vehicle.Translate(Vector3.forward * Time.deltaTime * Data.VehicleSpeed);
            // Star particle playback speed follows vehicle speed; for example, a speed of 10 gives
            // 2.
            starParticles.particleSystem.playbackSpeed = Data.VehicleSpeed / 5;
        }
    }

    //Camera smooth following
    void LateUpdate()
    {
        if (Run)
        {
            if (FollowCamera)
            {
                float turn = transform.eulerAngles.y;
                // The camera eases toward pitch cameraAngleX and the vehicle's yaw at deltaTime
                // times 10. The offset is then rotated by that same rotation, so the camera swings
                // behind the vehicle as it turns.
                Quaternion targetQuaternion = Quaternion.Lerp(mainCamera.rotation, Quaternion.Euler(cameraAngleX, turn, 0), Time.deltaTime * 10);
                mainCamera.rotation = targetQuaternion;
                mainCamera.position = transform.position + targetQuaternion * cameraOffset;
            }
            else
            {
                // Without following, the offset is kept in world space and the camera does not
                // rotate.
                mainCamera.position = transform.position + cameraOffset;
            }
        }
    }

    public static void Reset()
    {
        if (vehicle != null)
        {
            // Dead and LastRayHitWasLeft are left as they are.
            vehicle.eulerAngles = new Vector3(0, 0, 0);
            rotationX = 0;
            originalRotation = vehicle.localRotation;
            vehicle.position = startLocation;
            CurrentRoadId = 0;
            fallTimeToDeath = 0;
        }
    }

    public static void TurnOnLights(bool on)
    {
        // Needs Start to have filled lights from the vehicle's child objects.
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].enabled = on;
        }
    }

    //Manages the propulsion emitters
    public static void TurnOnPropulsion(bool on)
    {
        for (int i = 0; i < outerCores.Length; i++)
        {
            outerCores[i].emit = on;
        }
    }

    /// <summary>
    /// Reads the integer after the last underscore in a tile's name. For "Road_12", index is 4 and
    /// the substring from 5 with length 7-1-4=2 is "12". If parsing fails, the error is logged and
    /// the final Convert call throws the same exception again.
    /// </summary>
    int GetRoadId(string prefabName)
    {
        int index = prefabName.LastIndexOf("_");
        try
        {
            Convert.ToInt32(prefabName.Substring(index + 1, prefabName.Length - 1 - index));
        }
        catch (Exception)
        {
            Debug.LogError("GetRoadId failed due to input : " + prefabName.Substring(index + 1, prefabName.Length - 1 - index) + ", from prefab " + prefabName);
        }
        return Convert.ToInt32(prefabName.Substring(index + 1, prefabName.Length - 1 - index));
    }
}
