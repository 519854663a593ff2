/*
 * Finds a gachapon sprite whose asset name matches the given name, logging an error and returning
 * null when none matches.
 */
using UnityEngine;

public class uImageHolder : MonoBehaviour {
    [SerializeField]
    private Sprite[] gachaSprites;

    public Sprite GetGachaSprite(string gachaName){
        foreach (Sprite sprite in gachaSprites){
            if (sprite.name == gachaName){
                return sprite;
            }
        }
        Debug.LogError("Sprite for Gachapon " + gachaName + " not found.");
        return null;
    }
}
