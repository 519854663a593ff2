/*
 * Keeps a single shared tally of pearls earned during a level, split into objective and combo
 * sources, and banks them into PlayerProfile at the end. Objective pearls are banked only on a
 * win, while combo pearls are always banked. Analytics are logged with the balance before each
 * add. The profile is then saved and both tallies reset.
 */
using UnityEngine;

public class DCInGameResourceCollectionTracker 
{
	private static DCInGameResourceCollectionTracker INSTANCE;
	
	private int collectedPearlsFromObjectives;
	private int collectedPearlsFromCombos;
	
	private DCInGameResourceCollectionTracker()
	{
	}
	
	public static DCInGameResourceCollectionTracker GetInstance()
	{
		if (INSTANCE == null) 
		{
			INSTANCE = new DCInGameResourceCollectionTracker();
		}

		return INSTANCE;
	}
	
	public int CollectedPearlsFromObjectives
	{
		get { return collectedPearlsFromObjectives; }
		set
		{
			collectedPearlsFromObjectives = value;

            // Every set, including the reset to 0, pushes the new value to the CollectedPearls UI
            // entry.
            UIDataManager.Instance.ChangeValue("CollectedPearls", collectedPearlsFromObjectives.ToString());
        }
	}
	
	public int CollectedPearlsFromCombos
	{
		get { return collectedPearlsFromCombos; }
		set 
		{
			collectedPearlsFromCombos = value;	
		}
	}
	
	public void AddCollectedResourcesToPlayerBank(bool didPlayerWin)
	{
		if (didPlayerWin)
		{
			// Example: 30 objective and 5 combo pearls on a loss add only 5.
			AnalyticsManager.GetInstance().GetAnalytics().PearlGain(collectedPearlsFromObjectives, DCAnalytics.PearlSource.LevelObjective, PlayerProfile.GetInstance().Pearls);
			PlayerProfile.GetInstance().Pearls += collectedPearlsFromObjectives;
		}
		
		AnalyticsManager.GetInstance().GetAnalytics().PearlGain(collectedPearlsFromCombos, DCAnalytics.PearlSource.Combo, PlayerProfile.GetInstance().Pearls);
		PlayerProfile.GetInstance().Pearls += collectedPearlsFromCombos;

        PlayerProfile.GetInstance().Save();
		
		ResetCollection();
	}
	
	public void ResetCollection()
	{
		this.CollectedPearlsFromObjectives = 0;
		this.CollectedPearlsFromCombos = 0;
	}
}
