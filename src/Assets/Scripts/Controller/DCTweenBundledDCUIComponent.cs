/*
 * Plays the bundle's "HIDE" tween before finishing a hide and the "SHOW" tween after a show. When
 * the hide tween ends, it opens the UI named in ReturningUi, if any.
 */
using UnityEngine;

///
/// A workaround UI controller for the sake of quick implementation.
///
public class DCTweenBundledDCUIComponent: DCUIComponent {
	[SerializeField]
	protected TweenCreatorBundle tweenBundle;

	private string returningUi = string.Empty;
	public string ReturningUi {
		get {
			return this.returningUi;
		}

		set {
			this.returningUi = value;
		}
	}

	public override void Hide() {
		tweenBundle.GetSequence("HIDE")
			.BeginSequence(delegate {
			base.Hide();

			if(returningUi != string.Empty) {
				DCUIManager.Instance.Show(returningUi);
			}

			// Cleared after each hide so a later hide doesn't reopen the same UI.
			returningUi = string.Empty;
		});
	}

	public override void Show() {
		base.Show();

		tweenBundle.GetSequence("SHOW")
			.BeginSequence(null);
	}
}
