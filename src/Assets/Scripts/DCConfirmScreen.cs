/*
 * A confirm/cancel dialog. Initialize sets the label text and stores the two optional callbacks.
 * Show marks the dialog displayed and plays the SHOW tween sequence. Each button handler plays the
 * HIDE sequence, and only when it completes runs the matching callback and clears the flag, so
 * IsDisplayed stays true until the hide tween finishes.
 */
using UnityEngine;
using Holoville.HOTween.Core;

public class DCConfirmScreen : MonoBehaviour {
	[SerializeField]
	TweenCreatorBundle bundle;
	[SerializeField]
	UILabel confirmLabel;

	public delegate void OnConfirm();
	public delegate void OnCancel();

	OnConfirm onConfirmCallback;
	OnCancel onCancelCallback;

    bool isDisplayed;
    public bool IsDisplayed {
        get {
            return isDisplayed;
        }
    }

	public void Initialize(OnConfirm onConfirm = null, OnCancel onCancel = null) {
		// Reuses the label text already on the component, so only the callbacks change.
		Initialize(confirmLabel.text, onConfirm, onCancel);
	}

	public void Initialize(string label, OnConfirm onConfirm = null, OnCancel onCancel = null) {
		confirmLabel.text = label;
		onConfirmCallback = onConfirm;
		onCancelCallback = onCancel;
	}

	public void OnConfirmClicked() {
		bundle.GetSequence("HIDE").BeginSequence(() => {
			if (onConfirmCallback != null) {
				onConfirmCallback();
			}
            isDisplayed = false;
		});
	}

	public void OnCancelClicked() {
		bundle.GetSequence("HIDE").BeginSequence(() => {
			if (onCancelCallback != null) {
				onCancelCallback();
			}
            isDisplayed = false;
		});
	}

	public void Show () {
        isDisplayed = true;
		bundle.GetSequence("SHOW").BeginSequence();
	}

    void OnDestroy() {
        bundle = null;
        confirmLabel = null;
        onConfirmCallback = null;
        onCancelCallback = null;
    }
}
