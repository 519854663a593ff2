/*
 * Board cell component with a layered obstacle that is worn down one level per collection. Start
 * sets Level to MaxLevel and shows the view at that index. Each Collect plays the animation for
 * the current level, decrements it and shows the next lower view, then clears IsBlank and
 * IsBlocked once the level reaches zero. Awake saves the starting IsBlocked and IsBlank so
 * ResetTile can restore them with the level. The tile also picks a checkerboard sprite for its
 * cell and can pulse its master view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Holoville.HOTween;
using Object = UnityEngine.Object;
using ObjectiveId = Object_LevelGoalData.ObjectiveId;

public class DCTile : Tile
{
	#region Public Members
	
	public int Level
    {
        get;
        protected set;
    }
    
    public int MaxLevel;
    public bool CollectOnCombine = false;
    public bool CollectOnRadius = false;
    public bool CollectOnBlast = false;
    
    public virtual int Score 
	{
		get {
			return ScorePerLevel;
		}
	}
    public int ScorePerLevel;
    public ObjectiveId ObjectiveIdProperty
    {
        get {
            return objectiveId;
        }
    }
    #region Parameterized Get Functions
    public bool IsNormalPathBlocker
    {
        get {
            return isNormalPathBlocker;
        }
    }
	
	public Sprite IconSprite
	{
		get {
			return iconSprite;
		}
	}
    
    public List<GameObject> ViewGameObject
    {
        get {
            return viewGameObjects;
        }
    }
    
    public int CurrentViewIndex
    {
        get {
            return currentViewIndex;
        }
    }
    #endregion
    
    public bool didAnimateToHud;
    public bool isWhirlpool;
    
    #endregion
    
    #region Serialized Fields
    
    [SerializeField]
    private ObjectiveId objectiveId;
    
    [SerializeField]
    private bool isNormalPathBlocker = false;
    
	[SerializeField]
	protected List<string> collectionGameObjectAnimationNames;
	
	[SerializeField]
	private Sprite iconSprite;
	
    [SerializeField]
    private GameObject openTileView;
    
    [SerializeField]
    private GameObject masterView;
    [SerializeField]
    private List<GameObject> viewGameObjects;
    private bool allViewsDisabled = false;
    
    [SerializeField]
    private Sprite checkeredSprite01;
    
    [SerializeField]
    private Sprite checkeredSprite02;
	#endregion
    
    #region Private Fields
    
    private int currentViewIndex;
    private bool originalIsBlockedValue;
    private bool originalIsBlankValue;
    #endregion
    
    #region Private Members
	
	// Private reference and default scale of throbbing tile. 
	private Sequence throb;
	private Vector3 originalScale;

	#endregion
    
    #region Static Functions
    /// <summary>
    /// Spaces become underscores and the parse ignores case, so words separated by a space match a
    /// member whose name joins them with an underscore. Text that fails to parse gives
    /// ObjectiveId.None.
    /// </summary>
    public static ObjectiveId GetTileIdFromString(string strId)
    {
        ObjectiveId id = ObjectiveId.None;

        //replace spaces with underscores
        strId = strId.Replace(" ", "_");

        try{
            id = (ObjectiveId)Enum.Parse(typeof(ObjectiveId), strId, true);
        }
        catch(Exception){
            id = ObjectiveId.None;
        }
        
        return id;
    }
    #endregion
    
    #region Public Functions
	// Plays the collection animation, lowers the level and updates the view.
	public virtual void Collect()
	{
		// The animation is chosen from the level before the decrement. Example with MaxLevel 2:
		// the first call plays entry 1 and shows view 1; the second plays entry 0, shows view 0
		// and unblocks the tile.
		PlayCollectionGameObjectAnimation();
        Level--;
		UpdateSprite();
        if (Level <= 0)
		{
			IsBlank = false;
            IsBlocked = false;
        }
	}
    
    /// <summary>
    /// An out-of-range layer is caught and gives null instead of throwing; it is logged as a
    /// warning unless logs are disabled.
    /// </summary>
    public Transform GetObject(int layer)
    {
        try
        {
            return objects[layer];
        }
        catch(Exception exception)
        {
            if( DiggyCubesGameScene.DISABLE_LOGS == false)
                Debug.LogWarning("Index out of bounds.\n"+exception.Message);

            return null;
        }
    }
    
    /// <summary>
    /// Only the view at index is enabled and every other view is disabled. An index outside the
    /// list disables every view and leaves currentViewIndex unchanged.
    /// </summary>
    public void SetActiveView(int index)
    {
        for (int i = 0; i < viewGameObjects.Count; ++i)
        {
            if (i == index)
            {
                currentViewIndex = index;
                
                viewGameObjects[i].SetActive(true);
            }
            else
            {
                viewGameObjects[i].SetActive(false);
            }
        }
    }
    
    public void ActivateLastViewIndex()
    {
        SetActiveView(viewGameObjects.Count - 1);
    }
    
    public virtual void DisableAllViews()
    {
        for (int i = 0;i < viewGameObjects.Count; ++i)
        {
            viewGameObjects[i].SetActive(false);   
        }
        
        allViewsDisabled = true;
    }
    
    #endregion
    
    #region Unity Functions

	/// <summary>
	/// Blocked tiles get no object array, and IsEmpty then reports them as empty.
	/// </summary>
	void Awake()
	{
        if(!IsBlocked)
            objects = new Transform[4];

        CheckOriginalValues();
	}
	
    protected virtual void Start()
    {
		Level = MaxLevel;
        UpdateSprite();
    }
    
    /// <summary>
    /// Saved in Awake before any Collect changes the flags, so that ResetTile has the starting
    /// values to restore.
    /// </summary>
    protected virtual void CheckOriginalValues()
    {
        originalIsBlockedValue = IsBlocked;
        originalIsBlankValue = IsBlank;
    }
    
    /// <summary>
    /// After this, ViewGameObject returns null.
    /// </summary>
    protected override void OnDestroy()
    {
        viewGameObjects.Clear();
        viewGameObjects = null;
        
        base.OnDestroy();
    }
    
    #endregion
	

	public void UpdateCheckeredTile(uint rowIdx, uint colIdx)
	{
        if(openTileView == null || checkeredSprite01 == null || checkeredSprite02 == null)
            return;

        SpriteRenderer tileSprite = openTileView.GetComponentInChildren<SpriteRenderer>();
        if(tileSprite == null)
            return;

		// Cell parity example: row 3 gives 1, then (1 + 4) % 2 = 1 for column 4, so
		// checkeredSprite02 is used. Cells next to each other differ by one in row or column, so
		// their sprites always alternate.
		uint resultRow = rowIdx % 2u;
		resultRow = (resultRow + colIdx) % 2u;
		
		if(resultRow == 0)
        {
            tileSprite.sprite = checkeredSprite01;
		}
        else 
        {
            tileSprite.sprite = checkeredSprite02;
        }
	}
    
    #region Private Functions
    void UpdateSprite()
    {        
        SetActiveView(Level);
    }
    
    protected virtual void PlayCollectionGameObjectAnimation()
    {
		// Entry Level - 1 must exist and must not be empty. With Level 0 or a list shorter than
		// Level, nothing plays.
		if(Level > 0 && (collectionGameObjectAnimationNames.Count >= Level) && ( collectionGameObjectAnimationNames[Level - 1]  != string.Empty) && (collectionGameObjectAnimationNames[Level - 1] != null))
		{
			ParticleManager.Instance.PlayGameObjectAnimation(
                collectionGameObjectAnimationNames[Level - 1],
                (int)transform.localPosition.x,
                (int)transform.localPosition.y,
                DiggyCubesGameScene.Instance.BoardYOffset
            );
		}
    }

    /// <summary>
    /// The last view in the list is shown before Level is set back to MaxLevel.
    /// </summary>
    public virtual void ResetTile()
    {
        allViewsDisabled = false;
        IsBlocked = originalIsBlockedValue;
        IsBlank = originalIsBlankValue;
        ActivateLastViewIndex();
        Level = MaxLevel;
        didAnimateToHud = false;
    }
	
	public override bool IsEmpty()
    {
        if (objects == null)
            return true;

        return base.IsEmpty();
    }
	
	// Starts a beating animation on masterView to indicate user input.
	public void ThrobMe()
	{

		// A pulse that is already running is left alone, so the saved scale is the resting scale
		// and not a value taken mid-pulse.
		if (throb != null)
			return;
    	
		Vector3 scale = masterView.transform.localScale;
		originalScale = scale;        
		throb = BCAssetUtils.AnimateBeating(masterView);
	}

	// Stops the beating animation and restores the original scale of masterView.
	public void StopThrob()
	{
		if (throb != null)
		{
        	throb.Kill();
			throb = null;
			masterView.transform.localScale = originalScale;
		}
	}
	#endregion
}
