/*
 * Holds one scene-wide reference to this canvas so other code can reach its status layer.
 */
using UnityEngine;

public class DCMapCanvas : MonoBehaviour
{
    
    [SerializeField]
    DCStatusLayer statusLayer;

    //cache
    static DCMapCanvas INSTANCE;

    public DCStatusLayer StatusLayer
    {
        get { return statusLayer; }
    }

    public static DCMapCanvas GetInstance()
    {
        return INSTANCE;
    }

    void Awake()
    {
        // Each Awake overwrites the static, so with two live canvases the last one awakened wins.
        INSTANCE = this;
    }

    void OnDestroy()
    {
        // Cleared so that GetInstance returns null once the canvas is gone.
        INSTANCE = null;
    }

}
