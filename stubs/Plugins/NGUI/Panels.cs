// Stand-in for the NGUI plug-in: UIRoot, UIPanel, UIScrollView and the drag helpers as plain components holding their state.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
	public int depth { get; set; }
}

public class UIScrollView : MonoBehaviour
{
	// NGUI moves the content back to its start; nothing is scrolled here, so there is nothing to undo.
	public void ResetPosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
}

public class UIDragCamera : MonoBehaviour
{
}
