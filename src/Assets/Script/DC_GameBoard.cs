/*
 * Extends the generic board with whole-board passes that take their game rules as delegates: a
 * row-by-row visitor, a scan for any playable move, and a target-based shuffle. HasValidMoves
 * stops at the first tile that qualifies; ShuffleBoardTargets only assigns destinations and leaves
 * moving each tile to the shuffleTile delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Serialization;
using UnityEngine;

/// <summary>
/// Holds the values of the board.
/// </summary>
public class DCGameBoard<T> : GameBoard<T> {
    public delegate void IterateThroughBoardDelegate(GameTile<T> gameTile);
    public delegate bool IsGameTileSwappableDelegate(DiggyCubesGameScene gameScene, GameTile<T> gameTile, bool checkMatch = false);
    public delegate bool HasValidNeighborsDelegate(DiggyCubesGameScene gameScene, GameTile<T> gameTile);
    public delegate bool CheckMatchFromTestSwapDelegate(DiggyCubesGameScene gameScene, GameTile<T> gameTile);
    public delegate DCCube GetDCCubeDelegate(GameTile<T> gameTile);
    
    #region Public Functions    
    public void ForEachGameTile(IterateThroughBoardDelegate callback)
    {
        if( callback == null )
            return;

        foreach(GameTile<T> gameTile in AllTilesByRow())
        {
            callback(gameTile);
        }
    }
    
    /// <summary>
    /// A swappable eel counts as a move as soon as one neighbour is swappable; any other swappable
    /// tile needs the test-swap match check. Returns false when no tile qualifies.
    /// </summary>
    public bool HasValidMoves(
        DiggyCubesGameScene gameScene,
        IsGameTileSwappableDelegate IsGameTileSwappable,
        HasValidNeighborsDelegate HasValidNeighbors,
        CheckMatchFromTestSwapDelegate CheckMatchFromTestSwap,
        GetDCCubeDelegate GetDCCube)
    {
        foreach (GameTile<T> gameTile in AllTilesByRow())
        {
            if(!IsGameTileSwappable(gameScene, gameTile))
                continue;
            
            DCCube cube = GetDCCube(gameTile);
            if(cube.IsEel() && HasValidNeighbors(gameScene, gameTile))
                return true;
            
            if(CheckMatchFromTestSwap(gameScene, gameTile))
                return true;
        }
        return false;
    }
    
    // This shuffles the board using the target list method.
	public void ShuffleBoardTargets(HasShufflableCubeDelegate hasShufflable, ShuffleTileDelegate shuffleTile, List<GameTile<T>> targetArea)
	{
        List<GameTile<T>> newList = new List<GameTile<T>>();
        foreach(GameTile<T> tile in targetArea)
        {
            if(hasShufflable(tile))
                newList.Add(tile);
        }
        
        newList = ShuffleList (newList);
        
        int count = newList.Count;
        
        for (int i = 0; i < count; i++) 
        {
			GameTile<T> tile = newList[i];
            // Each tile targets the next tile's position and the last wraps to the first, so
            // positions form one cycle and each is received exactly once: for [A, B, C], A goes to
            // B, B to C and C to A. A single tile targets itself; an empty list does nothing.
            GameTile<T> tileT = i == count - 1 ? newList[0] : newList[i + 1];
			
            tile.SetTarget(tileT.X, tileT.Y);
            shuffleTile(tile);
        }
	}
    #endregion
    
    #region Private Functions
	/// <summary>
	/// Fisher-Yates shuffle in place: each pass swaps slot i-1 with a random slot in 0..i-1.
	/// Returns the same list object.
	/// </summary>
	List<F> ShuffleList<F>(List<F> list)
	{
	  for (int i = list.Count; i > 0; i--) 
      {
			int j = UnityEngine.Random.Range(0, i);
			F temp = list[j];
			list[j] = list[i - 1];
			list[i - 1] = temp;
      }
	  return list;
	}

    public GameTile<T> GetRandomTile ()
    {
        // Integer Random.Range excludes the upper bound, so X is 0..Width-1 and Y is 0..Height-1.
        int X = UnityEngine.Random.Range(0, Width);
        int Y = UnityEngine.Random.Range(0, Height);
    
        return this[X, Y];
    }
    #endregion
}
