/*
 * Waits two seconds after it starts, then hands off to the SimpleAdventureMap scene.
 */
using UnityEngine;

public class BlankScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Invoke("ExitScene", 2);
    }

    void ExitScene()
    {
        SceneTransitionManager.ChangeScene("SimpleAdventureMap", false);
    }

}
