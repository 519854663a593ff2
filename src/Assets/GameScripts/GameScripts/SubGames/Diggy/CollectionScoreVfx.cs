/*
 * A pooled floating score popup. It starts inactive. SetLabel writes the same text to whichever of
 * the NGUI label or the uGUI text is assigned. Animate plays a three-step HOTween sequence: the
 * popup opens horizontally, holds, then rises while collapsing, and deactivates itself at the end.
 * The caller activates and places the object before calling Animate, because the rise is measured
 * from the current local position.
 */
using UnityEngine;

public class CollectionScoreVfx : MonoBehaviour {
	/// <summary>
	/// Resting X/Y scale. Animate starts X at 0, so the popup grows only horizontally into this
	/// size.
	/// </summary>
	private const float NORMAL_SCALE = 0.78f;
	
	[SerializeField] private UILabel scoreLabel;
	[SerializeField] private UnityEngine.UI.Text scoreText;
	[SerializeField] private ParticleSystem particles;
	
	private void OnDestroy() {
		scoreLabel = null;
		scoreText = null;
		particles.Stop();
		particles = null;
	}
	
	private void Awake() {
		// Instances start hidden. The sequence's OnComplete hides them again, and the manager
		// reads that inactive state to mean the popup is free.
		gameObject.SetActive(false);
	}
	
	public void SetLabel(string pLabel) {
		if(scoreLabel != null) {
			scoreLabel.text = pLabel;
		}
		
		if(scoreText != null) {
			scoreText.text = pLabel;
		}
	}
	
	public void Animate() {
		transform.localScale = new Vector3(0.0f, NORMAL_SCALE, 1.0f);
		Vector3 upPosition = transform.localPosition;
		upPosition.y += 60.0f;
		
		var slideLoopParamSet = new Holoville.HOTween.SequenceParms();
		slideLoopParamSet.OnComplete(() => {
			
			if(gameObject != null) {
				gameObject.SetActive(false);
			}
		});
		
		Holoville.HOTween.Sequence wobbleLoopSequence = new Holoville.HOTween.Sequence(slideLoopParamSet);
		
		wobbleLoopSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.25f, new Holoville.HOTween.TweenParms()
			.Prop("localScale", new Vector3(NORMAL_SCALE, NORMAL_SCALE, 1.0f))
			.Ease(Holoville.HOTween.EaseType.EaseOutCubic)));
		// This step tweens to the scale the first step already reached, so it works as a 0.1 s
		// hold. The whole sequence lasts 0.25 + 0.1 + 0.5 = 0.85 s.
		wobbleLoopSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.1f, new Holoville.HOTween.TweenParms()
			.Prop("localScale", new Vector3(NORMAL_SCALE, NORMAL_SCALE, 1.0f))
			.Ease(Holoville.HOTween.EaseType.EaseOutCubic)));
		// The rise is 60 units above the starting local position. EaseInBack dips slightly before
		// moving, while X and Z collapse to 0.
		wobbleLoopSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.5f, new Holoville.HOTween.TweenParms()
			.Prop("localPosition", upPosition)
			.Prop("localScale", new Vector3(0.0f, NORMAL_SCALE, 0.0f))
			.Ease(Holoville.HOTween.EaseType.EaseInBack)));
		
		wobbleLoopSequence.Play();
	}
	
	private void OnEnable() {
	}
}
