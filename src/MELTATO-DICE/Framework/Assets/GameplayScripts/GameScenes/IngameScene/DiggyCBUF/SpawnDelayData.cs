using UnityEngine;

/// <summary>
/// A cube waiting to be spawned into a tile once its delay is over.
/// </summary>
public class SpawnDelayData
{
    public Transform Prefab;
    public GameTile<Transform> GameTile;
    public Vector3 SpawnPosition;
}
