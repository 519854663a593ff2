/*
 * Holds the member tiles of one cluster in insertion order, identifying tiles by their X and Y
 * coordinates rather than by reference. ClusterFinder fills it and reads the members back by
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cluster match. A cluster is a group of tiles that are of the same color and are contiguous.
/// </summary>
public class ClusterMatch<T>
{
	private List<GameTile<T>> clusterMembers;

	public ClusterMatch()
	{
		clusterMembers = new List<GameTile<T>>();
	}

	public int Count
	{
		get { return clusterMembers.Count; }
	}

	public void AddTileToCluster(GameTile<T> tile)
	{
		// Adding a tile whose coordinates are already present does nothing, so members stay unique
		// by position.
		if(IsInCluster(tile.X, tile.Y))
		{
			return;
		}

		clusterMembers.Add(tile);
	}

	public void RemoveTileFromCluster(GameTile<T> tile)
	{
		if (!IsInCluster(tile.X, tile.Y))
		{
			return;
		}

		clusterMembers.RemoveAll(t => t.IsSameTile(tile));
	}

	public void ClearCluster()
	{
		clusterMembers.Clear();
	}


	public bool IsInCluster(GameTile<T> tile)
	{
		// A null tile counts as not a member.
		if(tile == null)
			return false;

		return IsInCluster(tile.X, tile.Y);
	}

	public bool IsInCluster(uint x, uint y)
	{
		// Each lookup scans the whole list, so its cost grows with the cluster size.
		return GetClusterMember(x, y) != null;
	}

	public GameTile<T> GetClusterMember(uint x, uint y)
	{
		foreach (GameTile<T> gt in clusterMembers)
		{
			if(gt.X == x && gt.Y == y)
			{
				return gt;
			}
		}
		
		return null;
	}

	public GameTile<T> GetTileAt(int index)
	{
		// An index out of range returns null instead of throwing.
		if(index >= 0 && index < Count)
		{
			return clusterMembers[index];
		}

		return null;
	}

	#region Delegates

	public delegate void ProcessClusterMember(GameTile<T> tile);

	#endregion

	public void ForEach(ProcessClusterMember processClusterMember)
	{
		foreach (GameTile<T> gt in clusterMembers)
		{
			processClusterMember(gt);
		}
	}

    public string ClusterDetails()
    {
        string detail = "Cluster Details:\n\n";

        detail += "Cluster count : " + Count + "\n";
        int counter = 1;
        foreach (GameTile<T> gt in clusterMembers)
        {
            detail += "GameTile[ " + counter + " ] at " + gt.X + ", " + gt.Y + ";\n";
            counter++;
        }

        return detail;
    }
}
