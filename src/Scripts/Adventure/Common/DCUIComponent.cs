/*
 * Base for NGUI views driven by DCUIManager. Showing and hiding toggle the first UIPanel found
 * under the object. Input is toggled by enabling or disabling every child Collider and UIButton,
 * inactive ones included.
 */
using UnityEngine;
public class DCUIComponent : MonoBehaviour {

    [SerializeField] 
    private bool isModal;

    [SerializeField]
    protected string uiShowSoundKey = string.Empty;

    [SerializeField]
    protected string uiHideSoundKey = string.Empty;

    private UIPanel panel;

    public bool IsModal
    {
        get
        {
            return isModal;
        }
    }

    public UIPanel ViewPanel
    {
        get
        {
            return panel;
        }
    }

    public virtual void UpdateDepth(int panelDepth)
    {
        ViewPanel.depth = panelDepth;
    }

    protected virtual void Awake()
    {
        
    }

    protected virtual void Start()
    {
        
    }

    public void GetPanelComponent()
    {
        // Inactive children are searched too. The first panel in hierarchy order becomes the view
        // panel, and finding none throws.
        UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>(true);
        if (panels.Length > 0)
        {
            
            panel = panels[0];
        }
        else
        {
            throw new System.Exception("DCUICompoenent " + this.name + " has no panel.");
        }
    }

    public void EnableInput()
    {
        ToggleInput(true);
    }

    public void DisableInput()
    {
        ToggleInput(false);
    }

    void ToggleInput(bool enableInput)
    {
        Collider[] colliders = this.gameObject.GetComponentsInChildren<Collider>(true);
        foreach (Collider c in colliders)
        {
            c.enabled = enableInput;
        }

        UIButton[] buttons = this.gameObject.GetComponentsInChildren<UIButton>(true);
        foreach (UIButton b in buttons)
        {
            b.enabled = enableInput;
        }
    }

    public virtual void Show()
    {
        // The panel is looked up lazily, so Show works even if GetPanelComponent was never called;
        // Hide has no such check and needs the panel to be set already.
        if (panel == null)
        {
            GetPanelComponent();
        }

        if (!gameObject.activeInHierarchy)
        {
            this.gameObject.SetActive(true);
        }

        panel.enabled = true;
    }

    public virtual void Hide()
    {
        panel.enabled = false;
    }
}
