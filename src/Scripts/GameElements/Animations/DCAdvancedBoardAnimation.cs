/*
 * Plays board-wide effects for color bomb and eel bomb collections, using fixed pools of scene
 * objects assigned in the inspector. Awake hides every pooled object. Each animation method sets
 * IsAnimating, runs the optional start callback, then starts per-tile HOTween tweens and
 * coroutines. After a fixed time, 2 seconds for the color bomb and 1.15 seconds for the eel, it
 * runs the end callback and clears IsAnimating. Pools hand objects out in a cycle, so a request
 * beyond the list's size reuses an object from the start of the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCAdvancedBoardAnimation : MonoBehaviour 
{
    /// <summary>
    /// Hands out list entries in order and wraps to the start: with 3 objects, successive calls
    /// return entries 0, 1, 2, 0. An empty list makes GetObjectInstance throw, because the wrapped
    /// index 0 is still out of range.
    /// </summary>
    [System.Serializable]
    private class PreInstantiatedGameObjectPool
    {
        [SerializeField] private List<GameObject> gameObjectList;
        private int index = 0;

        public int InstanceCount { get { return gameObjectList.Count; } }

        public GameObject GetObjectInstance()
        {
            if (index >= gameObjectList.Count)
                index = 0;
            
            return gameObjectList[index++];
        }
    }

	[SerializeField] private PreInstantiatedGameObjectPool colorBombVfx;
    [SerializeField] private PreInstantiatedGameObjectPool forkedLightningTrails;
    [SerializeField] private PreInstantiatedGameObjectPool forkedLightningOnHitVfx;
    [SerializeField] private PreInstantiatedGameObjectPool forkedLightningOnFireVfx;

	private bool isAnimating;
	public bool IsAnimating { get{ return isAnimating; } }

    private void Awake()
    {
        // Calling GetObjectInstance InstanceCount times visits each object exactly once, and
        // leaves index equal to Count so that the next real request wraps to the first object.
        for (int i = 0; i < colorBombVfx.InstanceCount; i++)
        {
            GameObject viewObject = colorBombVfx.GetObjectInstance();
            viewObject.SetActive( false );
        }

        for (int i = 0; i < forkedLightningTrails.InstanceCount; i++)
        {
            GameObject viewObject = forkedLightningTrails.GetObjectInstance();
            viewObject.SetActive( false );
        }

        for (int i = 0; i < forkedLightningOnHitVfx.InstanceCount; i++)
        {
            GameObject viewObject = forkedLightningOnHitVfx.GetObjectInstance();
            viewObject.SetActive( false );
        }

        for (int i = 0; i < forkedLightningOnFireVfx.InstanceCount; i++)
        {
            GameObject viewObject = forkedLightningOnFireVfx.GetObjectInstance();
            viewObject.SetActive( false );
        }
    }

    /// <summary>
    /// Walks every tile column by column and skips blank or blocked tiles, empty tiles, the bomb's
    /// own cube and cubes whose Type differs from typeOfCube. For each remaining cube it flies one
    /// pooled effect from the bomb to that cube.
    /// </summary>
    public void AnimateColorBombCollection(GameTile<Transform> colorBombTile, DCGameBoard<Transform> gameBoardRef, 
                                           int typeOfCube = 1, Action startCallback = null, Action endCallback = null)
	{
		isAnimating = true;
		
		if(startCallback != null)
			startCallback();
		
		DCCube colorBombCube = GameScene.GetCubeFromGameTile(colorBombTile) as DCCube;
		
		int cubeType = typeOfCube;
		// timer stays 0 inside the loop, so all flights start together.
		float timer = 0;
		
		foreach(GameTile<Transform> tile in gameBoardRef.AllTilesByColumn())
		{
            DCTile itemTile = GameScene.GetTileFromObject(tile.UserData) as DCTile;
			if(itemTile.IsBlank || itemTile.IsBlocked)
				continue;
			
			DCCube tileCube = GameScene.GetCubeFromGameTile(tile) as DCCube;
			
			if(tileCube == null)
				continue;
			
			if(tileCube == colorBombCube || tileCube.Type != cubeType)
				continue;

			GameObject viewObject = colorBombVfx.GetObjectInstance();
			Vector3 colorBombPosition = colorBombCube.gameObject.transform.position;
			// Both endpoints are shifted 10 units along z so the effect sits apart from the cubes
			// on that axis.
			colorBombPosition.z -= 10;
		
			Vector3 tilePosition = tileCube.gameObject.transform.position;
			tilePosition.z -= 10;
			viewObject.transform.position = colorBombPosition;
	
			HOTween.To( viewObject.transform, 1f,
	           new TweenParms()
				.Prop("position", tilePosition)
				.Ease(EaseType.EaseInOutCubic)
				.Delay(timer)
				.OnStart(()=>{ viewObject.SetActive(true);  })
				.OnComplete(()=>{ StartCoroutine( DelayedAction(1.5f,()=>{ viewObject.SetActive(false);	viewObject.transform.position = colorBombPosition; })); }));
		}

		// The end callback fires at 2 seconds, before the effects hide at about 2.5 seconds.
		timer = 2;
		
		StartCoroutine( DelayedAction(timer, ()=>{ if(endCallback != null) endCallback(); isAnimating = false; }));
	}
	
	/// <summary>
	/// Waits in scaled game time, then runs the action. It must be started through StartCoroutine
	/// on an active MonoBehaviour.
	/// </summary>
	public static IEnumerator DelayedAction(float secondsDelay, Action delayedAction)
	{
		yield return new WaitForSeconds(secondsDelay);
		delayedAction();
	}
	
    /// <summary>
    /// Every tile in clusterMatch gets a lightning trail from the eel, a fire effect at the eel and
    /// a hit effect at the tile. The eel tile and every cluster tile must hold a cube, because
    /// their transforms are read without null checks.
    /// </summary>
    public void AnimateEelBombCollection(GameTile<Transform> eelTile, List<GameTile<Transform>> clusterMatch, int cubeType,
	                                     Action startCallback = null, Action endCallback = null)
	{
		isAnimating = true;
		
		if(startCallback != null)
			startCallback();
		
		DCCube eelCube = GameScene.GetCubeFromGameTile(eelTile) as DCCube;
		
		float timer = 0;
        float fireTrailTime = 0.15f;
        float onHitTime = 1f;
		for(int i = 0; i < clusterMatch.Count; i++)
		{
			GameTile<Transform> tile = clusterMatch[i];
            DCTile itemTile = GameScene.GetTileFromObject(tile.UserData) as DCTile;
			DCCube tileCube = GameScene.GetCubeFromGameTile(tile) as DCCube;
			
            GameObject tileTrail = this.forkedLightningTrails.GetObjectInstance();
			GameObject tileHit = this.forkedLightningOnHitVfx.GetObjectInstance();
            GameObject tileFireVfx = this.forkedLightningOnFireVfx.GetObjectInstance();

            Vector3 eelPosition = eelCube.gameObject.transform.position;
			eelPosition.z -= 10;
		
			Vector3 tilePosition = tileCube.gameObject.transform.position;
			tilePosition.z -= 10;
            
			float distance = Vector3.Distance(eelPosition, tilePosition);
            // The trail grows along local y to 0.45 of the distance, so a target 10 units away
            // gives a y scale of 4.5.
            Vector3 destinationScale = new Vector3(1, distance * 0.45f, 1);
            tileTrail.transform.position = eelPosition;
            tileTrail.transform.localScale = new Vector3( 1, 0, 1 );

            Vector3 vectorToTarget = tilePosition - eelPosition;
            // Atan2(x, y) measures the angle from +y, clockwise. Negating it for the z rotation
            // turns the trail's up axis toward the target: for a target straight to the right,
            // Atan2(1, 0) is 90 degrees and the z rotation of -90 points up toward +x.
            float angle = Mathf.Atan2(vectorToTarget.x, vectorToTarget.y);
            angle = (angle * 180 / Mathf.PI);
            tileTrail.transform.localEulerAngles = new Vector3(0, 0, -angle);
            
            tileTrail.SetActive(true);
            tileFireVfx.transform.position = eelPosition;
            tileFireVfx.SetActive(true);

            tileHit.transform.position = tilePosition;
            // The hit effect is placed now but stays hidden until the trail finishes growing.
            tileHit.SetActive(false);

            SpriteRenderer tileSprite = tileTrail.GetComponentInChildren<SpriteRenderer>();
            Color startFade = Color.white;
            startFade.a = 1f;
            Color endFade = Color.white;
            endFade.a = 0f;
            tileSprite.color = startFade;
            // The fade runs for the growth time plus the hit time, 0.15 + 1 = 1.15 seconds, so the
            // trail reaches alpha 0 just as it is hidden.
            HOTween.To( tileSprite, fireTrailTime + onHitTime, 
                        new TweenParms().Prop("color", endFade).Ease(EaseType.EaseInOutQuad));

            HOTween.To(tileTrail.transform, fireTrailTime, 
	           new TweenParms()
				.Prop("localScale", destinationScale)
				.Ease(EaseType.Linear)
                .OnComplete( ()=>
                {
                    tileHit.SetActive(true);
                    StartCoroutine( DelayedAction(onHitTime, 
                        ()=>
                        { 
                            tileTrail.SetActive(false);
                            tileHit.SetActive(false);
                            tileFireVfx.SetActive(false);
                        })); 
                }));
		}

        // 1.15 seconds, matching the moment when the per-tile coroutines hide their effects.
        timer = fireTrailTime + onHitTime;
		
        StartCoroutine( DelayedAction(timer, ()=>{ if(endCallback != null) endCallback(); isAnimating = false; }));
	}
}
