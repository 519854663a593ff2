/*
 * Base class for gachapon activation animations. Its constructor gathers the gachapon view, scene,
 * gachapon and fish view object, then calls the subclass's InitializeAnimationFxPrefabs to fill
 * the effect queue. Subclasses implement PlayAnimation and PlaySound on that state, and helpers
 * map world positions to the HUD camera, play an optional extra particle system and run delayed
 * actions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public abstract class DCGachaponAnimation
{
	public const int MAX_PARTICLE_FX = 30;
	public const string assetPath = "Prefabs/Gachapon/GachaponEffects/";

	public bool isAnimationDone;

	//Queue of effects to manage
	protected Queue animationFxPrefabs;

	protected ParticleSystem auxiliaryParticleSystem;

	protected Transform gachaponViewTransform;

	protected GameObject fishViewObject;

	protected DiggyCubesGameScene dcGameScene;
	
	protected DCGachapon gachapon;
	
	protected uGachaponView gachaponView;

	protected abstract void InitializeAnimationFxPrefabs();

	public abstract void PlayAnimation();
	
	public abstract void PlaySound();

	public DCGachaponAnimation(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon, GameObject pFishObjectView)
	{
		animationFxPrefabs = new Queue();
		gachaponViewTransform = pGachaponViewTransform;
		gachaponView = gachaponViewTransform.gameObject.GetComponent<uGachaponView>();

		dcGameScene = pDcGameScene;
		
		gachapon = pGachapon;
		fishViewObject = pFishObjectView;
		
		// Runs the override before any subclass constructor body, so it can use only the fields
		// set above.
		InitializeAnimationFxPrefabs();
	}

	public Vector3 ConvertWorldPosToHudCamWorldPos(Vector3 destinationWorldPosition)
	{
		//convert target cube's world pos to destination HUD camera.
		Vector3 destinationScreenPos = dcGameScene.MainCamera.WorldToScreenPoint(destinationWorldPosition);
		// With depth zeroed the result lies on the HUD camera's own plane; only the screen x and y
		// carry over.
		destinationScreenPos.z = 0;
		
		Vector3 worldPosInHudCam = dcGameScene.UGuiHUD.UGuiCamera.ScreenToWorldPoint(destinationScreenPos);
		
		return worldPosInHudCam;
	}

	protected void PlayAuxiliaryParticles()
	{
		if (auxiliaryParticleSystem != null)
		{
			auxiliaryParticleSystem.Play();
		}
	}
	
	protected void TweenDim()
	{	
		Debug.LogError("TODO:TweenDim() ");
	}
	
	protected void TweenUndim()
	{
		Debug.LogError("TODO:TweenUndim() ");
	}

	protected bool IsTargetBlank(GameTile<Transform> target)
	{
		// A tile that can't be cast to DCTile counts as not blank.
		DCTile dcTile = GameScene.GetTileFromObject(target.UserData) as DCTile;
		
		if (dcTile != null && dcTile.IsBlank)
		{
			return true;
		}

		return false;
	}

	public static IEnumerator DelayedAction(float secondsDelay, Action delayedAction)
	{
		// Only waits when run as a coroutine, for example through StartCoroutine on a
		// MonoBehaviour.
		yield return new WaitForSeconds(secondsDelay);
		
		delayedAction();
	}
}
