/*
 * Fills a details panel with a gachapon's name and description from the data manager. It also sets
 * an icon taken from gachaSprites, using the sprite whose asset name equals the id. If no sprite
 * name matches, the icon's sprite becomes null.
 */
using UnityEngine;
using UnityEngine.UI;

public class uGachaElementDetails : MonoBehaviour {
    [SerializeField]
    private Text titleLabel;

    [SerializeField]
    private Text detailsLabel;
    
    [SerializeField]
    private Image iconSprite;
    
    [SerializeField]
    private Sprite[] gachaSprites;

    public void UpdateDisplayedData(string pGachaponId) {
        DCGachaponData cData = DCGachaponDataManager.GetInstance().GetGachaponData(pGachaponId);
        
        titleLabel.text = cData.displayName;
        detailsLabel.text = cData.description;
        iconSprite.sprite = GetGachaSprite(pGachaponId);
    }

    private Sprite GetGachaSprite(string gachaName){
        foreach (Sprite sprite in gachaSprites){
            if (sprite.name == gachaName){
                return sprite;
            }
        }
        return null;
    }
}
