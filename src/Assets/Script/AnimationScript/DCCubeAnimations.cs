/*
 * Plays a cube's animations on its Animator by state name and trigger, and chains follow-up steps
 * with two coroutines. One coroutine polls layer 0 until a named state is current and 95% played;
 * the other waits a fixed number of seconds. Bomb conversion runs in three steps: the fish-to-bomb
 * trigger, then the bomb-specific trigger and sound once the transition state ends, then the
 * stored completion callback 0.75 s later. IsAnimating and that callback are the only state shared
 * between steps; explosions and collection fire triggers, sounds and particles with no follow-up.
 */
using UnityEngine;
using System.Collections;


public class DCCubeAnimations : MonoBehaviour
{
	#region Public Members

	/// <summary>
	/// True only between ConvertToBombAnimation and OnConversionComplete; drop, cry, hint, collect
	/// and explosion animations leave it unchanged.
	/// </summary>
	public bool IsAnimating
	{
		get
		{
			return isAnimating;
		}
	}

	#endregion


	#region Serialized Field Members

	[SerializeField]
	private Animator cubeAnimator;

	#endregion


	#region Private Members

	/// <summary>
	/// Completion action for the conversion in progress; a second ConvertToBombAnimation before the
	/// first finishes replaces it, so the earlier caller's action never runs.
	/// </summary>
	private System.Action OnConvertCompleteCallback;
	private bool isAnimating;

	#endregion


	#region Public Functions

	public void SetToDrop()
	{
		cubeAnimator.Play("vcue_fish_drop");

		// Sends ReturnToActive once the drop state reaches 95% of its length; if the Animator
		// never enters that state, the coroutine keeps waiting and no return happens.
		StartCoroutine(CheckAnimationOnComplete("vcue_fish_drop", ReturnToNormal));
	}

	public void SetToCry()
	{
		cubeAnimator.Play("vcue_fish_crying");

		StartCoroutine(CheckAnimationOnComplete("vcue_fish_crying", ReturnToNormal));
	}

	public void SetToNormalActive()
	{
		cubeAnimator.SetTrigger("FishActiveTrigger");

		StartCoroutine(CheckAnimationOnComplete("vcue_fish_crying", ReturnToNormal));
	}

	public void SetWarningLoggingActive(bool isActive)
	{
		cubeAnimator.logWarnings = isActive;
	}

	public void ReturnToNormal()
	{
		cubeAnimator.SetTrigger("ReturnToActive");
	}

	public void AnimateHints()
	{
		cubeAnimator.SetTrigger("FishHintTrigger");
		// Goes back to normal after a fixed 1.75 s, without checking which state the Animator is
		// in.
		StartCoroutine(DelayTransitionToAnimation(1.75f, ReturnToNormal));
	}

	public void ConvertToBombAnimation(CubeStatus cubeStatus, System.Action OnConvertComplete)
	{
		isAnimating = true;
		OnConvertCompleteCallback = OnConvertComplete;
		cubeAnimator.SetTrigger("FishToBombTransition");

		System.Action convertCallback = null;
		switch (cubeStatus)
		{
		case CubeStatus.BombArea:
			convertCallback = ConvertToAreaBomb;
			break;

		case CubeStatus.BombColor:
			convertCallback = ConvertToColorBomb;
			break;

		case CubeStatus.BombLineHorizontal:
			convertCallback = ConvertToHLineBomb;
			break;

		case CubeStatus.BombLineVertical:
			convertCallback = ConvertToVLineBomb;
			break;

		// Any other status finishes at once: the callback runs now and isAnimating is cleared,
		// although the transition trigger has already fired. convertCallback stays null, so the
		// coroutine below only waits and then does nothing.
		default:
			OnConversionComplete();
			break;
		}

		StartCoroutine(CheckAnimationOnComplete("vcue_fish_bomb_transition", convertCallback));
	}

	private void ConvertToAreaBomb()
	{
		DCSoundManager.GetInstance().PlaySfx("BombConversion");
		cubeAnimator.SetTrigger("FishToAreaBomb");

		// The same fixed 0.75 s wait is used for all four bomb types before completion is
		// reported.
		StartCoroutine(DelayTransitionToAnimation(0.75f, OnConversionComplete));
	}

	private void ConvertToColorBomb()
	{
		DCSoundManager.GetInstance().PlaySfx("BombConversion");
		cubeAnimator.SetTrigger("FishToColorBomb");
		
		StartCoroutine(DelayTransitionToAnimation(0.75f, OnConversionComplete));
	}

	private void ConvertToHLineBomb()
	{
		DCSoundManager.GetInstance().PlaySfx("BombConversion");
		cubeAnimator.SetTrigger("FishToHLineBomb");
		
		StartCoroutine(DelayTransitionToAnimation(0.75f, OnConversionComplete));
	}

	private void ConvertToVLineBomb()
	{
		DCSoundManager.GetInstance().PlaySfx("BombConversion");
		cubeAnimator.SetTrigger("FishToVLineBomb");
		
		StartCoroutine(DelayTransitionToAnimation(0.75f, OnConversionComplete));
	}

	/// <summary>
	/// Invokes the stored callback and then clears it, so it fires at most once per conversion;
	/// isAnimating is cleared even when no callback was stored.
	/// </summary>
	private void OnConversionComplete()
	{
		if (OnConvertCompleteCallback != null)
		{
			OnConvertCompleteCallback();
			OnConvertCompleteCallback = null;
		}
		
		isAnimating = false;
	}

	/// <summary>
	/// Polls once per frame, first until layer 0's current state has the given name, then until its
	/// normalizedTime reaches 0.95. If the GameObject is disabled or destroyed, Unity stops the
	/// coroutine, so the callback never runs and, for a conversion, IsAnimating stays true.
	/// </summary>
	private IEnumerator CheckAnimationOnComplete(string stateName, System.Action callback)
	{
		while (!cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName(stateName))
		{
			yield return null;
		}

		while (cubeAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.95f)
		{
			yield return null;
		}

		if (callback != null)
		{
			callback();
		}
	}

	public void CollectFish()
	{
		// Integer Random.Range excludes the maximum: the first draw gives 1 or 2 (left when 1),
		// the second gives 1 to 3. For example, draws 2 and 3 give FishCollectRight3.
		bool fromLeft = Random.Range(1, 3) == 1;
		int animationIndex = UnityEngine.Random.Range(1, 4);
		string animationTrigger = fromLeft ? "FishCollectLeft" : "FishCollectRight";
		animationTrigger += animationIndex.ToString();
		cubeAnimator.SetTrigger(animationTrigger);
	}

	public void CollectItem()
	{
		cubeAnimator.SetTrigger("Destroy");
	}

	private IEnumerator DelayTransitionToAnimation(float delay, System.Action callback)
	{
		yield return new WaitForSeconds(delay);

		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Each bomb status maps to a sound, a trigger and a particle played at the grid cell with the
	/// board's Y offset; statuses not listed do nothing. BombBoardClear reuses the color-bomb
	/// particle.
	/// </summary>
	public void TriggerExplosion(CubeStatus status, int gridX, int gridY)
	{
		float boardYOffset = DiggyCubesGameScene.Instance.BoardYOffset;
		switch (status)
		{
		case CubeStatus.BombArea:
			DCSoundManager.GetInstance().PlaySfx("BombExplodeArea");
			cubeAnimator.SetTrigger("AreaBombExplode");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.AreaBomb_Blast, gridX, gridY, boardYOffset);
			break;

		case CubeStatus.BombColor:
			DCSoundManager.GetInstance().PlaySfx("BombExplodeColor");
			cubeAnimator.SetTrigger("ColorBombExplode");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.ColorBomb_Blast, gridX, gridY, boardYOffset);
			break;

		case CubeStatus.BombLineHorizontal:
			DCSoundManager.GetInstance().PlaySfx("BombExplodeLine");
			cubeAnimator.SetTrigger("HLineBombExplode");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.HBomb_Blast, gridX, gridY, boardYOffset);
			break;
			
		case CubeStatus.BombLineVertical:
			DCSoundManager.GetInstance().PlaySfx("BombExplodeLine");
			cubeAnimator.SetTrigger("VLineBombExplode");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.VBomb_Blast, gridX, gridY, boardYOffset);
			break;
	
		case CubeStatus.BombTripleLineClearHorizontal:
			DCSoundManager.GetInstance().PlaySfx("BombExplodeCross");
			cubeAnimator.SetTrigger("TripleHLineBomb");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.TripleHBomb_Blast, gridX, gridY, boardYOffset);
			break;
	
		case CubeStatus.BombTripleLineClearVertical:
			DCSoundManager.GetInstance().PlaySfx("BombExplodeCross");
			cubeAnimator.SetTrigger("TripleVLineBomb");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.TripleVBomb_Blast, gridX, gridY, boardYOffset);
			break;
			
		case CubeStatus.BombBoardClear:
			DCSoundManager.GetInstance().PlaySfx("BombExplodeBoardWipe");
			cubeAnimator.SetTrigger("SuperBomb");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.ColorBomb_Blast, gridX, gridY, boardYOffset);
			break;

		case CubeStatus.BombCross:
			DCSoundManager.GetInstance().PlaySfx("BombExplodeCross");
			cubeAnimator.SetTrigger("CrossBomb");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.XBomb_Blast, gridX, gridY, boardYOffset);
			break;
		}
	}

	#endregion
}
