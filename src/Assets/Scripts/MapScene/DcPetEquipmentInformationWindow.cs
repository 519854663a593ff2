/*
 * Pops up a window with a gachapon's name and description, scaling it from zero to full size over
 * 0.25 s on the first Show and back to zero on Hide. The isShown flag makes repeated Show calls
 * only refresh the text. It also lets the hide callback skip deactivation when Show ran again
 * during the shrink.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class DcPetEquipmentInformationWindow : MonoBehaviour {
    [SerializeField] 
    private Text petNameText;

    [SerializeField]
    private Text informationText;

    [SerializeField]
    private GameObject viewGameObject;

    private bool isShown;

    public void Show(DCGachaponData gachaponData){
        //set the name and description
        petNameText.text = gachaponData.displayName;
        informationText.text = gachaponData.description;
        
        //show it
        viewGameObject.SetActive(true);
        // If the window is already open, the text is updated but the window is not rescaled from
        // zero.
        if (isShown){
            return;
        }
        viewGameObject.transform.localScale = Vector3.zero;
        HOTween.To(viewGameObject.transform, 0.25f, 
            new TweenParms().
            Prop("localScale", Vector3.one).
            Ease(EaseType.EaseInOutQuad));
        isShown = true;
    }

    public void Hide(){
        if (!isShown){
            return;
        }
        isShown = false;
        HOTween.To(viewGameObject.transform, 0.25f, 
            new TweenParms().
            Prop("localScale", Vector3.zero).
            Ease(EaseType.EaseInOutQuad).
            OnComplete(
            () => {
                // Show may have reopened the window while the shrink ran, and deactivating it then
                // would hide a window meant to be open.
                if (!isShown) {
                    viewGameObject.SetActive(false);
                }
            }));
    }
}
