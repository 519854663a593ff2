/*
 * Sets the alpha of every assigned UI graphic to one value, keeping each graphic's colour and
 * skipping null entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicsFader : MonoBehaviour {

	[SerializeField]
	private Graphic[] graphics;
	
	public void FadeGraphics (float alpha) {
		foreach (Graphic graphic in graphics) {
			if (graphic == null) {
				continue;
			}
			Color color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}
	}

}
