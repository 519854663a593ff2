/*
 * Places border pieces around the solid cells of a game board and keeps every piece in a pool.
 * SetupBoardBorder walks the board's tiles by row and sends each tile that has a Tile to
 * CreateBorderForTile. That method checks which of the eight neighbours are blank and asks
 * CreateBorder for side, outer corner, connector and inner corner pieces, parented to the tile and
 * rotated about Z. Each piece type has a free stack and a used stack. ResetUsedBorders moves every
 * used piece back to its free stack, so it must not run before the first SetupBoardBorder, which
 * creates the stacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCBorderSetup : MonoBehaviour 
{
	[SerializeField]
	GameObject outerCornerPrefab;

	[SerializeField]
	GameObject innerCornerPrefab;

	[SerializeField]
	GameObject sidePrefab;

	[SerializeField]
	GameObject sideConnectionPrefab;

	/// <summary>
	/// Picks which prefab and which pair of stacks CreateBorder uses.
	/// </summary>
	enum BORDER_TYPE
	{
		OUTER_CORNER,
		INNER_CORNER,
		SIDE_BORDER,
		SIDE_CONNECTION
	}

	/// <summary>
	/// Each type pairs a free stack of inactive pieces with a used stack of pieces placed since the
	/// last ResetUsedBorders.
	/// </summary>
	Stack<GameObject> OUTER_CORNER_STACK;
	Stack<GameObject> OUTER_CORNER_USED;

	Stack<GameObject> INNER_CORNER_STACK;
	Stack<GameObject> INNER_CORNER_USED;

	Stack<GameObject> SIDE_BORDER_STACK;
	Stack<GameObject> SIDE_BORDER_USED;

	Stack<GameObject> SIDE_CONNECTION_STACK;
	Stack<GameObject> SIDE_CONNECTION_USED;

    /// <summary>
    /// Makes the eight stacks get created only once, so later setups reuse the pieces already
    /// pooled.
    /// </summary>
    bool isInitialized = false;

	public void SetupBoardBorder(DiggyCubesGameScene gameScene)
	{
        if (!isInitialized)
        {
            OUTER_CORNER_STACK = new Stack<GameObject>();
            INNER_CORNER_STACK = new Stack<GameObject>();
            SIDE_BORDER_STACK = new Stack<GameObject>();
            SIDE_CONNECTION_STACK = new Stack<GameObject>();

            OUTER_CORNER_USED = new Stack<GameObject>();
            INNER_CORNER_USED = new Stack<GameObject>();
            SIDE_BORDER_USED = new Stack<GameObject>();
            SIDE_CONNECTION_USED = new Stack<GameObject>();
            isInitialized = true;
        }

		// Calling this again without ResetUsedBorders places a second set of pieces on top of the
		// first.
		DCGameBoard<Transform> board = gameScene.DCGameBoardProperty;

		// Loop starting from the top row to the bottom
		foreach(GameTile<Transform> gameTile in board.AllTilesByRow())
		{
			// Gettting all the tile objects
			Tile tile = GameScene.GetTileFromObject(gameTile.UserData);

			// A tile whose user data yields no Tile gets no border pieces of its own.
			if(tile == null)
			{
				continue;	
			}

			CreateBorderForTile(gameTile, board, tile, tile != null && tile.IsBlank);

		}
	}

	void CreateBorderForTile(GameTile<Transform> gameTile, DCGameBoard<Transform> board, Tile tile, bool isTileBlank)
	{
		bool isDrawingOuterBorder = true;
		bool isDrawingOuterBorderBtm = true;
		bool isDrawingOuterBorderLeft = true;
		bool isDrawingOuterBorderRight = true;
		
		// IsTileBlank treats a null neighbour as blank, so a cell whose neighbour lookup returns
		// nothing is bordered on that side the same way as one next to an empty cell.
		bool isTopTileBlank = IsTileBlank(board.GetTopTile(gameTile, 1)) && isDrawingOuterBorder;
		bool isBottomTileBlank = IsTileBlank(board.GetBottomTile(gameTile, 1)) && isDrawingOuterBorderBtm;
		bool isLeftTileBlank = IsTileBlank(board.GetLeftTile(gameTile, 1)) && isDrawingOuterBorderLeft;
		bool isRightTileBlank = IsTileBlank(board.GetRightTile(gameTile, 1)) && isDrawingOuterBorderRight;

		// An outer corner needs both orthogonal neighbours and the diagonal between them blank.
		// For example, a solid tile whose top, left and top-left lookups all return null gets a
		// top side, a left side and a top-left outer corner.
		bool isOuterBorderTopLeftCorner = (isLeftTileBlank && isTopTileBlank && IsTileBlank(board.GetTopLeftTile(gameTile, 1)));
		bool isOuterBorderTopRightCorner = (isRightTileBlank && isTopTileBlank && IsTileBlank(board.GetTopRightTile(gameTile, 1)));
		bool isOuterBorderBottomLeftCorner = (isLeftTileBlank && isBottomTileBlank && IsTileBlank(board.GetBottomLeftTile(gameTile, 1)));
		bool isOuterBorderBottomRightCorner = (isRightTileBlank && isBottomTileBlank && IsTileBlank(board.GetBottomRightTile(gameTile, 1)));

		// Each connector requires one blank side, a solid neighbour along the next side, and a
		// blank diagonal between them, so the blank edge continues past this tile.
		bool isRightSideConnectorBtm = isTopTileBlank && !IsTileBlank(board.GetRightTile(gameTile, 1)) && IsTileBlank(board.GetTopRightTile(gameTile, 1));
		bool isRightSideConnectorTop = isBottomTileBlank && !IsTileBlank(board.GetRightTile(gameTile, 1)) && IsTileBlank(board.GetBottomRightTile(gameTile, 1));
		bool isLeftSideConnectorBtm = isLeftTileBlank && !IsTileBlank(board.GetBottomTile(gameTile, 1)) && IsTileBlank(board.GetBottomLeftTile(gameTile, 1));
		bool isLeftSideConnectorTop = isRightTileBlank && !IsTileBlank(board.GetBottomTile(gameTile, 1)) && IsTileBlank(board.GetBottomRightTile(gameTile, 1));

		// An inner corner is the reverse case: both orthogonal neighbours are solid but the
		// diagonal between them is blank.
		bool isInnerBorderTopLeftCorner = !IsTileBlank(board.GetTopTile(gameTile, 1)) && !IsTileBlank(board.GetLeftTile(gameTile, 1)) && IsTileBlank(board.GetTopLeftTile(gameTile, 1));
		bool isInnerBorderTopRightCorner = !IsTileBlank(board.GetTopTile(gameTile, 1)) && !IsTileBlank(board.GetRightTile(gameTile, 1)) && IsTileBlank(board.GetTopRightTile(gameTile, 1));
		bool isInnerBorderBottomLeftCorner = !IsTileBlank(board.GetBottomTile(gameTile, 1)) && !IsTileBlank(board.GetLeftTile(gameTile, 1)) && IsTileBlank(board.GetBottomLeftTile(gameTile, 1));
		bool isInnerBorderBottomRightCorner = !IsTileBlank(board.GetBottomTile(gameTile, 1)) && !IsTileBlank(board.GetRightTile(gameTile, 1)) && IsTileBlank(board.GetBottomRightTile(gameTile, 1));



		// Side, outer corner and connector pieces go only on solid tiles. The inner corner checks
		// below run for blank tiles too.
		if(!isTileBlank)
		{
			// Z rotation convention shared by sides and corners: 0 faces left, -90 top, 90 bottom
			// and 180 right.
			if(isTopTileBlank)	// Top Border
			{
				CreateBorder(DCBorderSetup.BORDER_TYPE.SIDE_BORDER, tile.transform, new Vector3(0, 0, -90));
			}

			if(isBottomTileBlank)	// Bottom Border
			{
				CreateBorder(DCBorderSetup.BORDER_TYPE.SIDE_BORDER, tile.transform, new Vector3(0, 0, 90));
			}

			if(isLeftTileBlank)	// Left Border
			{
				CreateBorder(DCBorderSetup.BORDER_TYPE.SIDE_BORDER, tile.transform, Vector3.zero);
			}

			if(isRightTileBlank)	// Right Border
			{
				CreateBorder(DCBorderSetup.BORDER_TYPE.SIDE_BORDER, tile.transform, new Vector3(0, 0, 180));
			}

			if(isOuterBorderTopLeftCorner)	// Outer Corner - Top Left
			{
				CreateBorder(DCBorderSetup.BORDER_TYPE.OUTER_CORNER, tile.transform, Vector3.zero);
			}

			if(isOuterBorderTopRightCorner)
			{
				CreateBorder(DCBorderSetup.BORDER_TYPE.OUTER_CORNER, tile.transform, new Vector3(0, 0, -90));
			}

			if(isOuterBorderBottomLeftCorner)
			{
				CreateBorder(DCBorderSetup.BORDER_TYPE.OUTER_CORNER, tile.transform, new Vector3(0, 0, 90));
			}                                                        

			if(isOuterBorderBottomRightCorner)
			{
				CreateBorder(DCBorderSetup.BORDER_TYPE.OUTER_CORNER, tile.transform, new Vector3(0, 0, 180));
			}

			if(isRightSideConnectorBtm)
			{
				// Two connector cases reuse the same prefab mirrored by a 180-degree Y rotation
				// instead of a different Z turn.
				CreateBorder(DCBorderSetup.BORDER_TYPE.SIDE_CONNECTION, tile.transform, new Vector3(0, 180, -90));
			}

			if(isRightSideConnectorTop)
			{
				CreateBorder(DCBorderSetup.BORDER_TYPE.SIDE_CONNECTION, tile.transform, new Vector3(0, 0, 90));
			}
			
			if(isLeftSideConnectorBtm)
			{
				CreateBorder(DCBorderSetup.BORDER_TYPE.SIDE_CONNECTION, tile.transform, Vector3.zero);
			}
			
			if(isLeftSideConnectorTop)
			{
				CreateBorder(DCBorderSetup.BORDER_TYPE.SIDE_CONNECTION, tile.transform, new Vector3(0, 180, 0));
			}
		}

		if(isInnerBorderTopLeftCorner)	// Inner Corner - Top Left
		{
			CreateBorder(DCBorderSetup.BORDER_TYPE.INNER_CORNER, tile.transform, Vector3.zero);
		}
		
		if(isInnerBorderTopRightCorner)
		{
			CreateBorder(DCBorderSetup.BORDER_TYPE.INNER_CORNER, tile.transform, new Vector3(0, 0, -90));
		}
		
		if(isInnerBorderBottomLeftCorner)
		{
			CreateBorder(DCBorderSetup.BORDER_TYPE.INNER_CORNER, tile.transform, new Vector3(0, 0, 90));
		}
		
		if(isInnerBorderBottomRightCorner)
		{
			CreateBorder(DCBorderSetup.BORDER_TYPE.INNER_CORNER, tile.transform, new Vector3(0, 0, 180));
		}
	}

	/// <summary>
	/// A tile counts as blank when the lookup returned null, when its user data yields no Tile, or
	/// when the Tile reports IsBlank.
	/// </summary>
	bool IsTileBlank(GameTile<Transform> gameTile)
	{
		if(gameTile == null)
		{
			return true;
		}
		
		Tile tile = GameScene.GetTileFromObject(gameTile.UserData);
		return tile == null || tile.IsBlank;
	}

	/// <summary>
	/// Pops a piece from the type's free stack, or instantiates one when that stack is empty, and
	/// records it on the used stack. The pool therefore grows only to the largest count needed in
	/// one layout: placing 12 sides creates 12; after a reset, placing 10 creates none.
	/// </summary>
	void CreateBorder(BORDER_TYPE type, Transform parentTile, Vector3 rot)
	{		
		GameObject go = null;
		
		switch(type)
		{
		case BORDER_TYPE.OUTER_CORNER:
			
			if(OUTER_CORNER_STACK.Count <= 0)
			{
				OUTER_CORNER_STACK.Push(Instantiate(outerCornerPrefab) as GameObject);
			}	

			go = OUTER_CORNER_STACK.Pop();
			OUTER_CORNER_USED.Push(go);
			break;
			
		case BORDER_TYPE.INNER_CORNER:
			
			if(INNER_CORNER_STACK.Count <= 0)
			{
				INNER_CORNER_STACK.Push(Instantiate(innerCornerPrefab) as GameObject);
			}		
			
			go = INNER_CORNER_STACK.Pop();
			INNER_CORNER_USED.Push(go);
			break;
				
		case BORDER_TYPE.SIDE_BORDER:
			
			if(SIDE_BORDER_STACK.Count <= 0)
			{
				SIDE_BORDER_STACK.Push(Instantiate(sidePrefab) as GameObject);
			}		

			go = SIDE_BORDER_STACK.Pop();
			SIDE_BORDER_USED.Push(go);
			break;
			
		case BORDER_TYPE.SIDE_CONNECTION:

			if(SIDE_CONNECTION_STACK.Count <= 0)
			{
				SIDE_CONNECTION_STACK.Push(Instantiate(sideConnectionPrefab) as GameObject);
			}	
			
			go = SIDE_CONNECTION_STACK.Pop();
			SIDE_CONNECTION_USED.Push(go);
			break;
		}

		go.SetActive(true);

		// Assigning parent keeps the world pose, so the local position and rotation are
		// overwritten next to put the piece at the tile's origin.
		go.transform.parent = parentTile;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.Euler(rot);	
	}

	/// <summary>
	/// Pieces are deactivated but stay parented to their old tiles until CreateBorder reparents
	/// them.
	/// </summary>
	public void ResetUsedBorders()
	{
		GameObject go = null;
		
		while(OUTER_CORNER_USED.Count > 0)
		{
			go = OUTER_CORNER_USED.Pop();
			go.SetActive(false);
			OUTER_CORNER_STACK.Push(go);
		}
		
		while(INNER_CORNER_USED.Count > 0)
		{
			go = INNER_CORNER_USED.Pop();
			go.SetActive(false);
			INNER_CORNER_STACK.Push(go);
		}

		while(SIDE_BORDER_USED.Count > 0)
		{
			go = SIDE_BORDER_USED.Pop();
			go.SetActive(false);
			SIDE_BORDER_STACK.Push(go);
		}

		while(SIDE_CONNECTION_USED.Count > 0)
		{
			go = SIDE_CONNECTION_USED.Pop();
			go.SetActive(false);
			SIDE_CONNECTION_STACK.Push(go);
		}
	}
}
