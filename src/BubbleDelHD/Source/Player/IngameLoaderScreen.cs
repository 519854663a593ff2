/*
 * Prepares a level before gameplay. Start launches a coroutine that reads the selected level id
 * from the player profile, loads that level's board data, counts tile instances across all boards,
 * and then opens the game scene. It yields one frame after each step.
 */
using UnityEngine;
using System.Collections;

public class IngameLoaderScreen : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		StartCoroutine(LoadIngameRoutine());
	}
	
	private IEnumerator LoadIngameRoutine()
	{
		int levelID = PlayerProfile.GetInstance().SelectedLevel;
        RawDCLevelData rawLevelData = AdventureMapLoader.GetInstance().GetRawDCLevelData(levelID);

        IngameDataLoader.GetInstance().LoadBoardData(rawLevelData);
		yield return 0;
		
		IngameDataLoader.GetInstance().CountTileInstancesAcrossAllBoards();
		yield return 0;
        
        if(!DiggyCubesGameScene.DISABLE_LOGS) { Debug.Log("Passing by Resource Destroyer."); }
        
        // Asynchronous scene loading is used only when a Pro license is reported; otherwise the
        // scene loads synchronously.
        if(Application.HasProLicense())
		    Application.LoadLevelAsync("GameScene");
        else
            Application.LoadLevel("GameScene");
	}
}
