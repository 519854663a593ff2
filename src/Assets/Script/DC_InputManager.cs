/*
 * Lazily created singleton that extends the match-3 input manager with a hold timer and a
 * touch-to-tile lookup. Update adds frame time while the base class reports a hold; nothing here
 * clears the timer, so callers call ResetHoldTime between holds. GetGameTileIndex maps a single
 * touch to board coordinates by raycasting onto objects tagged Tile.
 */
using UnityEngine;

public class DCInputManager : M3InputManager
{
    public const float HOLD_TIMEOUT = 1f;

    private static DCInputManager instance = null;

    private float holdTime = 0f;
    
    private Vector2 defaultVector;
    
    #region Public Functions
	// Return instance of the DCInputManager.
	public static DCInputManager GetInstance ()
    {
        if (instance == null)
        {
            // Creates a new GameObject carrying the component on first use; OnDestroy clears the
            // reference, so the next call builds a fresh one.
            GameObject IM = new GameObject("DCInputManager");
            instance = IM.AddComponent<DCInputManager>();
        }
        return instance;
    }
	
    void Start ()
    {
        // Until Start runs, defaultVector is (0, 0), so the (-1, -1) no-tile result only holds
        // afterwards.
        defaultVector = new Vector2(-1,-1);
    }
    
    void Update()
    {
        if (GetInputHold()) 
        {
            holdTime += Time.deltaTime;
        }
    }
    
    public void ResetHoldTime()
    {
        holdTime = 0;
    }

    public float HoldTime
    {
        get {
            return holdTime;
        }
    }

    public bool GetTimedInputHold()
    {
        // True only once the accumulated hold exceeds HOLD_TIMEOUT, i.e. after just over one
        // second of holding.
        return GetInputHold() && holdTime > HOLD_TIMEOUT;
    }
    
    
    public Vector2 GetGameTileIndex()
    {
        Vector3 inputPos = Input.mousePosition;
        if(Input.touchCount != 1)
        {
            return defaultVector;
        }
        inputPos = Input.GetTouch(0).position;

        Ray ray = Camera.main.ScreenPointToRay(inputPos); 
        RaycastHit[] hits = Physics.RaycastAll(ray, 200);

        if ((hits != null) && (hits.Length > 0))
        {
            foreach (RaycastHit hit in hits)
            {
                if(hit.collider == null)
                {
                    return defaultVector;
                }
                if (hit.collider.tag == "Tile")
                {
                    GameObject gameTileObj = hit.collider.gameObject;
                    if (gameTileObj == null)
                    {   
                        return defaultVector;
                    }
                    
                    // Coordinates come from the tile's local position with Y made positive: a tile
                    // at local (2.4, -3.0) gives (2, 3). Only the first Tile-tagged hit is used,
                    // and the method returns (-1, -1) unless there is exactly one touch.
                    int x = Mathf.FloorToInt(gameTileObj.transform.localPosition.x);
                    int y = Mathf.Abs(Mathf.FloorToInt(gameTileObj.transform.localPosition.y));
                    
                    return new Vector2(x,y);
                }    
            }
        }
        return defaultVector;
    }
    
    void OnDestroy()
    {
		instance = null;
    }
	
	#endregion
	
}
