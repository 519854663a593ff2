/*
 * Holds one level-editor board as parallel jagged grids of string codes, plus a bool grid for
 * whirlpools, all indexed [row][col] with rows counted by boardHeight. The constructor allocates
 * empty 10 by 10 grids. InitializeDaBurd fills a fresh board, while CheckDefaultCages and
 * CheckBombDefaults patch empty cells in boards read back through JsonFx. DCBoardDataListing is
 * just a list of these boards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JsonFx.Json;


//class used to render list of saved levels within level editor
public class DCBoardDataListing : System.Collections.Generic.List<DCBoardData>
{

    public DCBoardDataListing()
    {

    }

}

/// <summary>
/// JsonName sets the name JsonFx uses for this type in JSON.
/// </summary>
[System.Serializable]
[JsonName("DCBoardData")]
public class DCBoardData
{
    public string boardName;
    public int boardWidth;
    public int boardHeight;
    public string tutorialId = "";

    public string[][] tileLayer;
    public string[][] cubeLayer;
    public string[][] cageLayer;
    public string[][] wallLayer;
    public string[][] bombTypes;
    public bool[][] whirlPools;
      
    public DCBoardData()
    {
        boardName = "New Board";
        boardWidth = 10;
        boardHeight = 10;

        // Grids are sized from the width and height just set. Every loop in this class walks
        // boardHeight by boardWidth, so changing those fields later without reallocating the grids
        // breaks the indexing.
        tileLayer = new string[boardHeight][];
        cubeLayer = new string[boardHeight][];
        cageLayer = new string[boardHeight][];
        wallLayer = new string[boardHeight][];
        bombTypes = new string[boardHeight][];
        whirlPools = new bool[boardHeight][];

        for (int row = 0; row < boardHeight; ++row)
        {
            tileLayer[row] = new string[boardWidth];
            cubeLayer[row] = new string[boardWidth];
            cageLayer[row] = new string[boardWidth];
            wallLayer[row] = new string[boardWidth];
            bombTypes[row] = new string[boardWidth];
            whirlPools[row] = new bool[boardWidth];
        }
    }

    //meant to be used when creating from scratch
    public void InitializeDaBurd(string defaultTile, string defaultCube)
    {
        // wallLayer is not filled here, so its cells stay null. Example: on the default 10 by 10
        // board, [0][0] becomes Start Tile and [9][9] becomes End Tile, overriding defaultTile in
        // those two cells.
        for (int row = 0; row < boardHeight; ++row)
        {
            for (int col = 0; col < boardWidth; ++col)
            {
                tileLayer[row][col] = defaultTile;
                cubeLayer[row][col] = defaultCube;
                cageLayer[row][col] = "r";
                bombTypes[row][col] = CubeStatus.Normal.ToString();
                whirlPools[row][col] = false;
            }
        }

        tileLayer[0][0] = "Start Tile";
        tileLayer[boardHeight - 1][boardWidth - 1] = "End Tile";
    }

    /// <summary>
    /// This is meant to solve a problem where cage layers were previous a thing and doing a normal initialization wasn't working
    /// </summary>
    public void CheckDefaultCages()
    {
        for (int row = 0; row < boardHeight; ++row)
        {
            for (int col = 0; col < boardWidth; ++col)
            {
                // Only null or empty cells get the "r" default that InitializeDaBurd writes, so
                // cages already set are kept.
                if (string.IsNullOrEmpty(cageLayer[row][col]))
                {
                    cageLayer[row][col] = "r";
                }
            }
        }
    }

    public void CheckBombDefaults()
    {
        for (int row = 0; row < boardHeight; ++row)
        {
            for (int col = 0; col < boardWidth; ++col)
            {
                if (string.IsNullOrEmpty(bombTypes[row][col]))
                {
                    // The literal matches CubeStatus.Normal.ToString(), the enum member name that
                    // InitializeDaBurd stores.
                    bombTypes[row][col] = "Normal";
                }
            }
        }
    }

    public void CheckForWhirlpools()
    {
        for (int row = 0; row < boardHeight; ++row)
        {
            for (int col = 0; col < boardWidth; ++col)
            {
            }
        }
    }
}
