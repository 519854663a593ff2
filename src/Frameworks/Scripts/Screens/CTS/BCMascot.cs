/*
 * Wraps a mascot built from several sprites. It caches the child SpriteRenderers and the starting
 * scale in Awake. Callers can then restore that scale, shift draw order, toggle the object, and
 * dim or undim all sprites together. Methods that read arrSprites need Awake to have run.
 */
using UnityEngine;

public class BCMascot : MonoBehaviour {

	private SpriteRenderer[] arrSprites;
	private Vector3			originalScale;

	private void Awake() {
		arrSprites		= GetComponentsInChildren<SpriteRenderer>();
		originalScale	= transform.localScale;
	}

	public void ResetFlip() {
		transform.localScale = originalScale;
	}

	/// <summary>
	/// Shifts sortingOrder, not the sorting layer, and the shifts add up: calling with 2 and then
	/// -2 returns every sprite to its start.
	/// </summary>
	public void ModifySortingLayer(int modifier) {
		for(int i = 0; i < arrSprites.Length; i++) {
			arrSprites[i].sortingOrder += modifier;
		}
	}

	public void SetActive(bool isActive) {
		gameObject.SetActive(isActive);
	}

	public void SetFocus(bool focus) {
		Color sColor = Color.white;
		if(!focus) {
			// Unfocused sprites get RGB 0.5 with alpha left at 1, which halves their brightness.
			sColor.r = sColor.g = sColor.b = 0.5f;
		}

		for(int i = 0; i < arrSprites.Length; i++) {
			arrSprites[i].color	= sColor;
		}
	}

	private void OnDestroy() {
		arrSprites	= null;
	}
}
