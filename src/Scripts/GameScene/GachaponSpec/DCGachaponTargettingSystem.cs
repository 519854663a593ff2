/*
 * Base for gachapon targeting shapes. The constructor keeps the gachapon and scene, then builds
 * lists of board columns, rows and cells for subclasses to shuffle when picking random targets.
 * Random picks reset the gachapon's target list before calling the subclass, and a player's pick
 * turns a board position into a tile and hands it to the subclass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;

public abstract class DCGachaponTargettingSystem
{
	#region FIELDS
	protected DCGachapon gachapon;

	protected DiggyCubesGameScene dcGameScene;

	protected List<int> xValues;
	protected List<int> yValues;
	protected List<Vector2> xyValues;

	protected int numberOfTargets;
	
	#endregion


	#region METHODS.

	protected abstract void FindRandomTargets();
	protected abstract void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile);

	public DCGachaponTargettingSystem(
		int pBoardWidth, 
		int pBoardHeight, 
		DiggyCubesGameScene pDcGameScene,
		DCGachapon pGachapon
	)
	{
		gachapon = pGachapon;

		dcGameScene = pDcGameScene;

		// Virtual call from the constructor: an override runs before the subclass constructor
		// body.
		InitializeRandomIndexers();
	}
	
	
	public void IdentifyRandomTargets(bool forceRandom)
	{
		numberOfTargets = gachapon.GetCurrentNumberOfTargets();

		gachapon.targets = new List<GameTile<Transform>>();

		FindRandomTargets();
	}

	public virtual void FindTargetsFromBoardWorldPosition(Vector3 boardWorldPos)
	{
		int x = Mathf.RoundToInt(boardWorldPos.x);
		// Rows count downward: with BoardYOffset 2 and world y -3.2, y = -RoundToInt(-5.2) = 5.
		int y = -Mathf.RoundToInt(boardWorldPos.y - DiggyCubesGameScene.Instance.BoardYOffset);
		
		GameTile<Transform> tile = DiggyCubesGameScene.Instance.DCGameBoardProperty[x, y];
		
		gachapon.TargetSystem.FindTargetsFromSelectedTile(tile);
	}

	public void FindTargetsFromSelectedTile(GameTile<Transform> selectedTile)
	{
		IdentifyTargetsFromSelectedTile(selectedTile);
	}
	
	protected virtual void InitializeRandomIndexers()
	{
		xValues = new List<int>();
		
		yValues = new List<int>();

		xyValues = new List<Vector2>();
		
		for (int i = 0; i < dcGameScene.BoardWidth; i++)
		{
			xValues.Add(i);
		}
		
		for (int i = 0; i < dcGameScene.BoardHeight; i++)
		{
			yValues.Add(i);
		}

		for (int i = 0; i < dcGameScene.BoardWidth; i++)
		{
			for (int j = 0; j < dcGameScene.BoardHeight; j++)
			{
				// Filled column by column: on a 2 by 3 board, (0,0), (0,1), (0,2), (1,0) and so
				// on.
				xyValues.Add(new Vector2(i, j));
			}
		}
	
	}

	#endregion

	public static void Shuffle<T> (IList<T> list)
	{
		System.Random rng = new System.Random();
		int n = list.Count;
		// Fisher–Yates shuffle in place: each slot from the end swaps with a random slot at or
		// before it, and lists of 0 or 1 items stay as they are.
		while (n > 1) {
			n--;
			int k = rng.Next(n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}

}
