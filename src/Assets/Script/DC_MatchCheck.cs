/*
 * Decides whether a cube on the match-three board can be moved, and whether swapping it with one
 * of its four neighbours would form a line of three. CheckMatchFromTestSwap tries top, bottom,
 * left and right in that order. Each direction first needs the neighbour to pass
 * IsGameTileSwappable, then swaps the two tiles' UserData, runs a flood search from the
 * neighbour's position and swaps back. The search walks connected tiles that IsSameType accepts,
 * where eels match any type, and stops as soon as one tile in the group is the middle of three in
 * a row or column. Every method is static and keeps no state of its own; the board is changed
 * during a test swap and restored before the call returns.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Serialization;
using UnityEngine;

public class DCMatchCheck : MonoBehaviour
{
    #region Public Members

    /// <summary>
    /// Returns true only for a non-null normal tile that holds a cube on the CUBE layer. A blocker
    /// on the tile forbids moving it, but with checkMatch set the blocker's IsCombinable decides
    /// instead, so a blocked cube can count toward a match without being swappable itself.
    /// </summary>
    public static bool IsGameTileSwappable(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile, bool checkMatch = false)
    {
        if (gameTile == null)
            return false;

        bool isNormal = gameScene.IsTileNormal(gameTile);
        if (!isNormal)
            return false;

        Cube cube = DiggyCubesGameScene.GetCubeFromGameTile(gameTile, (int)DiggyCubesGameScene.TileLayer.CUBE);
        if (cube == null)
            return false;

        DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
        
        if (blocker != null)
        {
            if (checkMatch == false)
                return false;
            
            return blocker.IsCombinable;
        }
        
        return true;
    }

    /// <summary>
    /// Returns true on the first adjacent tile that passes IsGameTileSwappable without checkMatch.
    /// The tile itself is not tested, and a tile with no adjacent tiles gives false.
    /// </summary>
    public static bool HasValidNeighbors(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
    {
        foreach (GameTile<Transform> gameTileInner in gameScene.DCGameBoardProperty.AdjacentTiles( (int)gameTile.X, (int)gameTile.Y ) )
        {
            if(!IsGameTileSwappable(gameScene, gameTileInner))
                continue;

            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Stops at the first direction that yields a match, so later directions are not tried.
    /// </summary>
    public static bool CheckMatchFromTestSwap(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
    {
        if (CheckMatchFromTopSwap(gameScene, gameTile))
            return true;
        if (CheckMatchFromBottomSwap(gameScene, gameTile))
            return true;
        if (CheckMatchFromLeftSwap(gameScene, gameTile))
            return true;
        if (CheckMatchFromRightSwap(gameScene, gameTile))
            return true;
        
        return false;
    }
    
    #endregion
    
    #region Private Functions
    
    /// <summary>
    /// GetTopTile can return null at the board edge; IsGameTileSwappable rejects null, so no swap
    /// is attempted there.
    /// </summary>
    private static bool CheckMatchFromTopSwap(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
    {
        GameTile<Transform> submitTile = gameScene.DCGameBoardProperty.GetTopTile(gameTile, 1);
        if(!IsGameTileSwappable(gameScene, submitTile))
            return false;
        
        return CheckForMatchAfterSwap(gameScene, gameTile, submitTile);
    }
    
    private static bool CheckMatchFromBottomSwap(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
    {
        GameTile<Transform> submitTile = gameScene.DCGameBoardProperty.GetBottomTile(gameTile, 1);
        if(!IsGameTileSwappable(gameScene, submitTile))
            return false;

        return CheckForMatchAfterSwap(gameScene, gameTile, submitTile);
    }
    
    private static bool CheckMatchFromLeftSwap(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
    {
        GameTile<Transform> submitTile = gameScene.DCGameBoardProperty.GetLeftTile(gameTile, 1);
        if(!IsGameTileSwappable(gameScene, submitTile))
            return false;
        
        return CheckForMatchAfterSwap(gameScene, gameTile, submitTile);
    }

    private static bool CheckMatchFromRightSwap(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
    {
        GameTile<Transform> submitTile = gameScene.DCGameBoardProperty.GetRightTile(gameTile, 1);
        if(!IsGameTileSwappable(gameScene, submitTile))
            return false;
        
        return CheckForMatchAfterSwap(gameScene, gameTile, submitTile);
    }
    
    /// <summary>
    /// Only submitTile's position is tested, and it now holds gameTile's original object. The
    /// restore order matters: submitTile first takes gameTile.UserData, which at that point is
    /// submitTile's original object, and only then does gameTile get its saved value back.
    /// Reversing those two lines would leave both tiles holding the same object.
    /// </summary>
    private static bool CheckForMatchAfterSwap(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile, GameTile<Transform> submitTile)
    {
        Transform gameTileData = gameTile.UserData;
        gameTile.UserData = submitTile.UserData;
        submitTile.UserData = gameTileData;
        bool hasMatch = CheckForMatch(gameScene, submitTile);
        submitTile.UserData = gameTile.UserData;
        gameTile.UserData = gameTileData;
        return hasMatch;
    }
    
    /// <summary>
    /// Breadth-first flood over the same-type group connected to gameTile, always taking the front
    /// of the list. A match is reported when any visited tile has same-type neighbours on both
    /// sides vertically or horizontally.
    /// </summary>
    private static bool CheckForMatch (DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
    {
        bool hasMatch = false;
        List<GameTile<Transform>> gameTileToCheckList = new List<GameTile<Transform>>();
        // One flag per board cell, indexed row-major as Y * BoardWidth + X. On an 8-wide board the
        // tile at X 3, Y 2 maps to 19.
        bool[] checkedTiles = new bool[gameScene.BoardWidth * gameScene.BoardHeight];
        Enumerable.Repeat(false, checkedTiles.Length);
        
        gameTileToCheckList.Add(gameTile);
        
        int verCount = 0;
        int horMinCount = 0;
        int horMaxCount = 0;
        int verMax = 0;
        while(gameTileToCheckList.Count > 0)
        {
            GameTile<Transform> currentGameTile = gameTileToCheckList[0];
            gameTileToCheckList.RemoveAt(0);
            verCount = 0;
            verMax = 0;
            horMinCount = 0;
            horMaxCount = 0;

            GameTile<Transform> testTopTile = gameScene.DCGameBoardProperty.GetTopTile(currentGameTile, 1);
            GameTile<Transform> testBottomTile = gameScene.DCGameBoardProperty.GetBottomTile(currentGameTile, 1);
            GameTile<Transform> testLeftTile = gameScene.DCGameBoardProperty.GetLeftTile(currentGameTile, 1);
            GameTile<Transform> testRightTile = gameScene.DCGameBoardProperty.GetRightTile(currentGameTile, 1);
            
            // A neighbour is queued only if it exists, has not been flagged before and has the
            // same type. This keeps the flood inside one group and stops it from revisiting cells.
            bool matchTop = testTopTile != null && !checkedTiles[testTopTile.Y * gameScene.BoardWidth + testTopTile.X] && IsSameType(gameScene, currentGameTile, testTopTile);
            bool matchBottom = testBottomTile != null && !checkedTiles[testBottomTile.Y * gameScene.BoardWidth + testBottomTile.X] && IsSameType(gameScene, currentGameTile, testBottomTile);
            bool matchLeft = testLeftTile != null && !checkedTiles[testLeftTile.Y * gameScene.BoardWidth + testLeftTile.X] && IsSameType(gameScene, currentGameTile, testLeftTile);
            bool matchRight = testRightTile != null && !checkedTiles[testRightTile.Y * gameScene.BoardWidth + testRightTile.X] && IsSameType(gameScene, currentGameTile, testRightTile);

            // These ignore the visited flags, so a line through neighbours that were already
            // queued still counts. Example: three same-type cubes in one column with the search
            // starting at an end; the middle cube is queued, and on its turn it has matches on
            // both sides, so lineVer is true.
            bool lineVer = testTopTile != null && testBottomTile != null && IsSameType(gameScene, currentGameTile, testTopTile) && IsSameType(gameScene, currentGameTile, testBottomTile);
            bool lineHor = testLeftTile != null && testRightTile != null && IsSameType(gameScene, currentGameTile, testLeftTile) && IsSameType(gameScene, currentGameTile, testRightTile);
            if (lineVer || lineHor)
            {
                hasMatch = true;
                break;
            }
            
            if(matchTop)
            {   
                verCount++;
                
                // The cell is flagged when queued rather than when taken out, so another tile
                // reaching the same cell later does not queue it again.
                gameTileToCheckList.Add(gameScene.DCGameBoardProperty.GetTopTile(currentGameTile, 1));
                checkedTiles[
                    gameTileToCheckList[gameTileToCheckList.Count - 1].Y * gameScene.BoardWidth +
                        gameTileToCheckList[gameTileToCheckList.Count - 1].X    
                    ] = true;
            }
            
            if(matchBottom)
            {
                verMax++;
                
                gameTileToCheckList.Add(gameScene.DCGameBoardProperty.GetBottomTile(currentGameTile, 1));
                checkedTiles[
                    gameTileToCheckList[gameTileToCheckList.Count - 1].Y * gameScene.BoardWidth +
                        gameTileToCheckList[gameTileToCheckList.Count - 1].X    
                    ] = true;
            }
            
            if(matchLeft)
            {
                horMinCount++;
                
                gameTileToCheckList.Add(gameScene.DCGameBoardProperty.GetLeftTile(currentGameTile, 1));
                checkedTiles[
                    gameTileToCheckList[gameTileToCheckList.Count - 1].Y * gameScene.BoardWidth +
                        gameTileToCheckList[gameTileToCheckList.Count - 1].X    
                    ] = true;
            }
            
            if(matchRight)
            {
                horMaxCount++;
                gameTileToCheckList.Add(gameScene.DCGameBoardProperty.GetRightTile(currentGameTile, 1));
                checkedTiles[
                    gameTileToCheckList[gameTileToCheckList.Count - 1].Y * gameScene.BoardWidth +
                        gameTileToCheckList[gameTileToCheckList.Count - 1].X    
                    ] = true;
            }
            
            if (verCount >= 2 || verMax >= 2 || horMinCount >= 2 || horMaxCount >= 2)
            {
                hasMatch = true;
                break;
            }
        }
        
        gameTileToCheckList.Clear();
        return hasMatch;
    }

    /// <summary>
    /// Both tiles must pass IsGameTileSwappable with checkMatch set, so combinable blockers take
    /// part. An eel on either side matches anything; otherwise the two DCCube types must be equal.
    /// </summary>
    private static bool IsSameType(DiggyCubesGameScene gameScene, GameTile<Transform> first, GameTile<Transform> second)
    {
        if (!IsGameTileSwappable (gameScene, first, true) || !IsGameTileSwappable (gameScene, second, true))
            return false;
 
        DCCube firstCube = DiggyCubesGameScene.GetCubeFromGameTile (first, (int)DiggyCubesGameScene.TileLayer.CUBE) as DCCube;
        DCCube secondCube = DiggyCubesGameScene.GetCubeFromGameTile (second, (int)DiggyCubesGameScene.TileLayer.CUBE) as DCCube;
        
        return (firstCube.IsEel() || secondCube.IsEel() || firstCube.Type == secondCube.Type);
    }
    
    /// <summary>
    /// The as cast gives null when the cube on the CUBE layer is not a DCCube.
    /// </summary>
    public static DCCube GetDCCube(GameTile<Transform> gameTile)
    {
        return DiggyCubesGameScene.GetCubeFromGameTile (gameTile, (int)DiggyCubesGameScene.TileLayer.CUBE) as DCCube;
    }
    
    #endregion
}
