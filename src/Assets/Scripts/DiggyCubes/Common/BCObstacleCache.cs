/*
 * Keeps a list of board tiles, created on first add, holding each tile at most once, and reports
 * how many tiles it holds and whether it holds any.
 */
using System.Collections.Generic;
using UnityEngine;

public class BCObstacleCache
{
    List<GameTile<Transform>> obstacles;

    // Constructor
    public BCObstacleCache()
    {
        
    }

    public void AddObstacle(GameTile<Transform> obstacle)
    {
        // The list exists only after the first add, so Count and HasObstacle must treat a null
        // list as empty.
        if (obstacles == null)
        {
            obstacles = new List<GameTile<Transform>>();
        }

        // Duplicates are ignored; Contains compares with the tile type's Equals.
        if (obstacles.Contains(obstacle))
        {
            return;
        }
        obstacles.Add(obstacle);
    }

    public void RemoveObstacle(GameTile<Transform> obstacle)
    {
        if (obstacles == null)
        {
            return;
        }

        if (!obstacles.Contains(obstacle))
        {
            return;
        }
        obstacles.Remove(obstacle);
    }

    public bool HasObstacle
    {
        get
        {
            return (obstacles != null && Count > 0);
        }
    }

    public int Count
    {
        get
        {
            if (obstacles == null)
            {
                return 0;
            }
            return obstacles.Count;
        }
    }
}
