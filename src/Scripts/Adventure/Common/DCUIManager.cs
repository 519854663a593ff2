/*
 * Keeps a registry of every DCUIComponent under the scene's UIRoots, keyed by GameObject name, and
 * shows or hides views by name. Showing a non-modal view replaces everything already shown. Modal
 * views stack on top, take the highest panel depth and take input away from the views behind them.
 * A black overlay fades in with HOTween for any view other than MapHUD and fades out when only the
 * HUD or nothing is left. The static events fire after every Show or Hide call, even for unknown
 * names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class DCUIManager : MonoBehaviour
{
    [SerializeField]
    private UISprite blackOverlay;

    [SerializeField]
    private string startingUI;

    private Dictionary<string, DCUIComponent> uiDictionary;
    private List<DCUIComponent> activeUI = new List<DCUIComponent>();


    private static DCUIManager _instance = null;
    public static DCUIManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        // When a second manager wakes, the first one stays as Instance.
        if (_instance != null)
        {
            if(!DiggyCubesGameScene.DISABLE_LOGS)
                Debug.LogWarning("DCUIManager is already used");
            return;
        }

        _instance = this;
    }

    private void Start()
    {
        uiDictionary = new Dictionary<string, DCUIComponent>();
        activeUI = new List<DCUIComponent>();

        // Views must be registered before Show, because Show looks the starting view up in the
        // dictionary.
        RefreshUI();
        Show(startingUI);
    }

    public void RemoveReferencesFromCurrentScene()
    {
        activeUI.Clear();
        uiDictionary.Clear();
    }

    public void RefreshUI()
    {
        RemoveReferencesFromCurrentScene();

        UIRoot[] roots = GameObject.FindObjectsOfType<UIRoot>();

        if(roots != null)
        {
            for(int i = 0; i < roots.Length; ++i)
            {
                DCUIComponent[] components = roots[i].GetComponentsInChildren<DCUIComponent>(true);
				for(int j = 0; j < components.Length; ++j)
				{
					// Dictionary.Add throws on a duplicate key, so two DCUIComponents with the
					// same GameObject name under the UIRoots make RefreshUI fail. Each registered
					// view also has its panel resolved here.
					uiDictionary.Add(components[j].name, components[j]);
					components[j].GetPanelComponent();
				}
            }
        }
    }

    public DCUIComponent GetUIComponent(string uiName)
    {
        if (uiDictionary.ContainsKey(uiName))
        {
            return uiDictionary[uiName];
        }

        return null;
    }

    public void SwapPanelLayers(string uiName1, string uiName2)
    {
        DCUIComponent ui1 = GetUIComponent(uiName1);
        DCUIComponent ui2 = GetUIComponent(uiName2);

        if (ui1 != null && ui2 != null)
        {
            SwapPanelLayers(ui1, ui2);
        }
    }

    public void SwapPanelLayers(DCUIComponent ui1, DCUIComponent ui2)
    {
        int ogUi1Depth = ui1.ViewPanel.depth;

        ui1.ViewPanel.depth = ui2.ViewPanel.depth;
        ui2.ViewPanel.depth = ogUi1Depth;
    }

    /// <summary>
    /// Moves ui to the highest depth among all registered views and shifts every view above it down
    /// by one, keeping their order. Example: with A=3, B=5, C=7 and ui at 4, B becomes 4, C becomes
    /// 6 and ui takes 7.
    /// </summary>
    private void PutToTop(DCUIComponent ui)
    {
        int topMostDepth = ui.ViewPanel.depth;
        List<DCUIComponent> uiToMoveDown = new List<DCUIComponent>();

        //get depth of topmost UI
        foreach (KeyValuePair<string, DCUIComponent> u in uiDictionary)
        {
            if (u.Key == ui.name)
                continue;

            int itsDepth = u.Value.ViewPanel.depth;

            //check which panel depth is higher than the target ui panel depth
            if (itsDepth > ui.ViewPanel.depth)
            {
                //add to list to move down later
                uiToMoveDown.Add(u.Value);
            }

            //get topmost
            if (itsDepth > topMostDepth)
            {
                topMostDepth = itsDepth;
            }
        }

        uiToMoveDown.ForEach((uiToMoveDow) => {
            uiToMoveDow.UpdateDepth(uiToMoveDow.ViewPanel.depth - 1);
        });

        uiToMoveDown.Clear();
        uiToMoveDown = null;

        ui.UpdateDepth(topMostDepth);
    }

    public static event System.Action OnShowUI;
    public static event System.Action OnHideUI;

    public void Show(string uiName)
    {
        DCUIComponent ui = GetUIComponent(uiName);

        if (ui != null)
        {
            // Overlay rules: a non-modal view first hides everything. Any view except MapHUD then
            // fades the overlay in. A non-modal MapHUD fades it out, and a modal MapHUD leaves it
            // as it is.
            bool hideBlackOverlay = false;
            //handle non-modal vs modal
            if(ui.IsModal == false)
            {
                HideAll();		
                hideBlackOverlay = true;
            }

            if( uiName != "MapHUD" )
            {
                hideBlackOverlay = false;
                ShowBlackOverlay();
            }
            

            if (hideBlackOverlay)
            {
                HideBlackOverlay();
            }

            if (ui.ViewPanel.enabled == false)
            {
                ui.Show();
            }

            if (ui.IsModal)
            {
                // Modal views are lifted above every other registered panel, and input on all
                // other active views is switched off.
                PutToTop(ui);
                DisableInputFromBehind(ui);
            }

            if (activeUI.Contains(ui) == false)
            {
                activeUI.Add(ui);
            }
      
			// Input is re-enabled even when the panel was already showing.
			ui.EnableInput();            
        }

        if ( OnShowUI != null )
        {
            OnShowUI();
        }
    }

    public void Hide(string uiName)
    {
        DCUIComponent ui = GetUIComponent(uiName);

        if (ui != null)
        {
            if (ui.IsModal)
            {
                // Hiding a modal hands input back to the next modal behind it, or to every active
                // view if no modal is left.
                EnableInputFromBehind(ui);
            }
            
            ui.Hide();

            if (activeUI.Contains(ui))
            {
                activeUI.Remove(ui);
            }

            ui.DisableInput();         
        }

        if ( OnHideUI != null )
        {
            OnHideUI();
        }

        // activeUI[0] is the earliest view still shown, and the overlay fades out when that view
        // is MapHUD or when nothing remains.
        if(activeUI.Count <= 0 || activeUI[0].name == "MapHUD")
        {
            HideBlackOverlay();
        }
    }

    private void ShowBlackOverlay()
    {
        if( blackOverlay == null )
            return;

        // An already opaque overlay gets no new tween. A partly faded overlay gets a fresh 0.5
        // second tween to full black.
        if( blackOverlay.color.a >= 1f )
            return;

        Color showBlackCol = Color.black;
        showBlackCol.a = 1f;

        HOTween.To( blackOverlay, 0.5f, new TweenParms().Prop( "color", showBlackCol ).Ease( EaseType.EaseInOutCubic ) );
    }

    public void HideBlackOverlay()
    {
        if( blackOverlay == null )
            return;

        if( blackOverlay.color.a <= 0.1f )
            return;

        Color hideBlackCol = Color.black;
        hideBlackCol.a = 0f;

        HOTween.To( blackOverlay, 0.5f, new TweenParms().Prop( "color", hideBlackCol ).Ease( EaseType.EaseInOutCubic ) );
    }

    public void DisableInputFromBehind(DCUIComponent topMost)
    {
        foreach (DCUIComponent activeComponent in activeUI)
        {
            if (activeComponent.name == topMost.name)
                continue;

			activeComponent.DisableInput();
        }      
    }

    public void EnableInputFromBehind(DCUIComponent topMost)
    {
        DCUIComponent nextMostModal = null;

        foreach (DCUIComponent activeComponent in activeUI)
        {
            if (activeComponent.name == topMost.name)
                 continue;

            if (activeComponent.IsModal == false)
            {
                continue;
            }

            // Picks the active modal with the highest panel depth, other than topMost. Only that
            // modal gets input back, because DisableInputFromBehind switched off the others. With
            // no modal left, every active view is enabled, including topMost, which Hide then
            // disables again.
            if(nextMostModal == null || (nextMostModal != null && activeComponent.ViewPanel.depth > nextMostModal.ViewPanel.depth))
            {
                nextMostModal = activeComponent;
            }
        }

        if(nextMostModal != null)
        {
            nextMostModal.EnableInput();
        }
        else
        {
            activeUI.ForEach(ui => {
                ui.EnableInput();
            });
        }
    }

    public void HideAll()
    {
        // Walks every registered view, not only the active ones, hiding each panel and switching
        // off its input.
        foreach (KeyValuePair<string, DCUIComponent> ui in uiDictionary)
        {
            ui.Value.Hide();
            ui.Value.DisableInput();

            if (activeUI.Contains(ui.Value))
            {
                activeUI.Remove(ui.Value);
            }
        }
    }

    public bool IsTopMostModal()
    {
        // The last entry in activeUI is the most recently shown view, and it counts as topmost
        // whatever its panel depth.
        int topMost = activeUI.Count - 1;
        
        if(topMost >= 0)
        {
            DCUIComponent ui = activeUI[topMost];

            return ui.IsModal;
        }
                
        return false;
    }

    public string GetTopMostUiName()
    {
        int topMost = activeUI.Count - 1;

        if(topMost >= 0)
        {
            DCUIComponent ui = activeUI[topMost];

            return ui.gameObject.name;
        }

        return string.Empty;
    }

    void OnDestroy()
    {
        _instance = null;
    }
}
