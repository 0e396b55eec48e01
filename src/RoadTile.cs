using UnityEngine;

// One tile of the road: an instance of its prefab, laid at the end of the tile before it
public class RoadTile
{
    public Transform RoadPrefab;
    public DirectionSlopeTuple DirectionSlope;
    public bool Visited = false;

    // The direction the tile ends in
    public Vector3 EndRotation;

    public RoadTile(DirectionSlopeTuple directionSlope)
    {
        DirectionSlope = directionSlope;
        Vector3 position = Vector3.zero;
        Quaternion heading = Quaternion.identity;

        // The first tile of a level gets id 1 and lies at the origin; every later one takes the next id
        if (Data.RoadTiles.Count == 0)
        {
            Data.HighestTileId = 1;
        }
        else
        {
            // The post-increment reads the last tile under the old id and leaves the new id for
            // this tile.
            RoadTile lastTile = Data.RoadTiles[Data.HighestTileId++];
            // The vector lengths already carry the turns of all earlier tiles, so this sum is the
            // last tile's end in world space.
            position = lastTile.RoadPrefab.position + Data.RoadDatas[lastTile.DirectionSlope].VectorLength;
            heading = lastTile.RoadPrefab.rotation * Data.GetTurnRotation(lastTile.DirectionSlope);
        }

        GameObject road = Object.Instantiate(Data.RoadDatas[directionSlope].Prefab, position, heading) as GameObject;
        road.SetActive(true);    // A prefab made from a model is kept hidden
        road.name = directionSlope + "_" + Data.HighestTileId;    // VehicleScript reads the id after the '_'
        RoadPrefab = road.transform;
        Data.RoadTiles.Add(Data.HighestTileId, this);

        // Turn every vector length by this tile's turn, so the next tile goes on from its end
        Quaternion turn = Data.GetTurnRotation(directionSlope);
        EndRotation = heading * turn * Vector3.forward;
        foreach (RoadData roadData in Data.RoadDatas.Values)
        {
            // This changes the shared RoadData of every kind, so each new tile adds its turn to
            // those of all tiles before it.
            roadData.VectorLength = turn * roadData.VectorLength;
        }
    }

    // Destroys the last tile and turns the vector lengths back
    public void Delete()
    {
        Object.Destroy(RoadPrefab.gameObject);
        LevelBuilderScript.DeleteLastRoadTile(DirectionSlope);
    }
}
