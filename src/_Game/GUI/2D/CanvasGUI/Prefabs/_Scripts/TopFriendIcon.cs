/*
 * A friend's profile picture icon. It stores a social id, swaps its texture and builds short
 * HOTween move sequences. The local position captured in Awake is the target that
 * CreateAnimationToOriginal tweens back to, after the side or bottom moves.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class TopFriendIcon : MonoBehaviour {
	
	[SerializeField]
	private RawImage profilePic;
	
	[SerializeField]
	private GameObject viewGameObject;
	
	public RawImage ProfilePic {
		get {
			return profilePic;
		}
	}
	
	/// <summary>
	/// Holds the play id
	/// </summary>
	public string socialId;
	
	private Vector3 origPosition;
	
	private void Awake() {
		// Captured once in Awake, so any later moves are measured against the starting position.
		origPosition = this.transform.localPosition + new Vector3(0,0,0);
	}
	
	/// <summary>
	/// Updates the picture of the button
	/// </summary>
	/// <param name="pTexture">
	/// Texture to use in the button's profile picture view
	/// A <see cref="Texture"/>
	/// </param>
	public void UpdatePicture(Texture pTexture) {
		this.profilePic.texture = pTexture;
	}
	
	public void Show() {
		viewGameObject.gameObject.SetActive(true);
	}
	
	public void Hide() {
		viewGameObject.SetActive(false);
	}
	
	/// <summary>
	/// Reports the picture object's own active flag. Show and Hide change this only if
	/// viewGameObject is that same object.
	/// </summary>
	public bool IsVisible() {
		return profilePic.gameObject.activeSelf;
	}

	// ============================================================
	// ANIMATION
	// -------------------------------
	
	public Sequence CreateAnimationToSide() {
		Sequence mySequence = new Sequence();
		
		TweenParms parms = new TweenParms();
		// A 0.5-second ease-out cubic tween to the absolute local position (120, 0, 0), regardless
		// of where the icon currently sits.
		parms.Prop("localPosition", new Vector3(120, 0, 0));
		parms.Ease(EaseType.EaseOutCubic);
		mySequence.Append(HOTween.To(this.transform, 0.5f, parms));
		
		return mySequence;
	}
	
	public Sequence CreateAnimationToBottom() {
		Sequence mySequence = new Sequence();
		
		TweenParms parms = new TweenParms();
		// The same tween as the side move, but to the absolute local position (0, -120, 0).
		parms.Prop("localPosition", new Vector3(0, -120, 0));
		parms.Ease(EaseType.EaseOutCubic);
		mySequence.Append(HOTween.To(this.transform, 0.5f, parms));
		
		return mySequence;
	}
	
	public Sequence CreateAnimationToOriginal() {
		Sequence mySequence = new Sequence();
		
		TweenParms parms = new TweenParms();
		// Returns to the position captured in Awake, with the same duration and easing as the
		// other two moves.
		parms.Prop("localPosition", origPosition);
		parms.Ease(EaseType.EaseOutCubic);
		mySequence.Append(HOTween.To(this.transform, 0.5f, parms));
		
		return mySequence;
	}
}
