/*
 * Tile holding a target object that is collected by lowering its level, with an optional required
 * view shown until collection. Collecting or disabling views hides that view, and a reset returns
 * the tile to blank and uncollected.
 */
using UnityEngine;

public class DCTargetObjectTile : DCTile 
{
	#region Public Members
	
    public override string ToString()
    {
		// E.g. Level 3 gives "OBJ:3"; a level of 0 or below gives an empty string.
		if (Level > 0) 
        {
            return "OBJ:" + Level;
        }
        else	
            return string.Empty;
    }
    
    public bool IsCollectibleRequired
    {
        get {
            return isRequired;
        }
    }

	public bool IsCollected
	{
		get {
			return isCollected;
		}
	}
	
	public override void Collect()
	{
		base.Collect();
		// After the base class lowers the level and shows that level's view, this class's
		// UpdateSprite hides every view, including the required one.
		UpdateSprite();
		IsBlank = false;
        IsBlocked = false;
		isCollected = true;
	}
    
    #endregion
    
    #region Serialized Fields
    
    [SerializeField]
    private GameObject requiredView;
    
    [SerializeField]
    private bool isRequired = false;
    
    #endregion
    
    #region Private Fields
    
    [SerializeField]
    private bool isCollected = false;
    
    #endregion
    
    #region Private Fucntions
	void UpdateSprite()
	{
        DisableAllViews();
	}
	
	public override void ResetTile()
	{
		base.ResetTile();
		// Overrides the restored original blank flag, so a reset target tile is always blank.
		IsBlank = true;
		isCollected = false;
	}
    
    public void SwitchToRequiredViewMode()
    {
        if(isCollected || requiredView == null)
            return;

        DisableAllViews();
        requiredView.SetActive(true);
    }
    
    public void DisableRequiredViewMode()
    {
        if(requiredView == null)
            return;

        requiredView.SetActive(false);
    }

    public override void DisableAllViews()
    {
        base.DisableAllViews();
        if (requiredView != null)
        {
            requiredView.SetActive(false);
        }
    }
    #endregion
}
