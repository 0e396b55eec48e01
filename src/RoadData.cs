using UnityEngine;

// The prefab of a road tile and the vector from its start to its end
public class RoadData
{
    public GameObject Prefab;
    public Vector3 VectorLength;

    public RoadData(Vector3 vectorLength)
    {
        VectorLength = vectorLength;
    }

    public RoadData(GameObject prefab, Vector3 vectorLength)
    {
        Prefab = prefab;
        VectorLength = vectorLength;
    }
}
