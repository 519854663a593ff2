/*
 * A UIButton subclass that skips its base class's hover, press and drag-over/out handling when
 * both the global static switch and the per-button flag are off. Either flag alone turns the
 * handling back on.
 */
using UnityEngine;

public class DCUIButton : UIButton {

	public static bool AllowColorChange = true;

	public bool allowLocalColorChange;

	protected override void OnHover (bool isOver)
	{
		if( !AllowColorChange && !allowLocalColorChange) {
			return;
		}
		base.OnHover (isOver);
	}

	protected override void OnPress (bool isPressed)
	{
		if( !AllowColorChange && !allowLocalColorChange) {
			return;
		}
		base.OnPress (isPressed);
	}

	protected override void OnDragOut ()
	{
		if( !AllowColorChange && !allowLocalColorChange) {
			return;
		}
		base.OnDragOut ();
	}

	protected override void OnDragOver ()
	{
		if( !AllowColorChange && !allowLocalColorChange) {
			return;
		}
		base.OnDragOver ();
	}
}
