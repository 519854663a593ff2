/*
 * A paged help overlay. Show does nothing during the map tutorial; otherwise it disables the map
 * camera component, enables the overlay's collider, resets to the first page and plays the SHOW
 * tween. NextPage and PrevPage step through the pages with wraparound. Closing plays the HIDE
 * tween and, when it completes, returns to the pause menu, or to the options screen with the map
 * camera re-enabled when no pause menu is assigned.
 */
using UnityEngine;

public class HowToPlayScreen : DCUIComponent {
    [SerializeField] private TweenCreatorBundle bundle;
    [SerializeField] private GameObject[] howToPages;
    [SerializeField] private PauseMenuUI pause;
    [SerializeField] private Collider howToCollider;

    private bool isDisplayed;
    public bool IsDisplayed {
        get {
            return isDisplayed;
        }
    }

    [SerializeField] UIDragCamera mapCamera;

    int page;
    int Page {
        get {
            return this.page;
        }
        // Hides the current page before moving, then wraps: a value below 0 goes to the last page
        // and one past the end goes to page 0. With 3 pages, Page-- from page 0 gives page 2.
        set {
            howToPages[page].SetActive(false);
            page = value;
            if (page < 0) {
                page = howToPages.Length - 1;
            }
            if (page >= howToPages.Length) {
                page = 0;
            }
            howToPages[page].SetActive(true);
        }
    }

    public override void Show() {
        if(MapTutorial.Instance != null && MapTutorial.Instance.IsInTutorial) {
            return;
        }
        if (mapCamera != null) {
            mapCamera.enabled = false;
        }
        isDisplayed = true;
        base.Show();
        howToCollider.enabled = true;
        Page = 0;
        bundle.GetSequence("SHOW").BeginSequence();
    }


    public void OnCloseClicked() {
        bundle.GetSequence("HIDE").BeginSequence(() => {
            howToCollider.enabled = false;
            isDisplayed = false;

            if (pause == null) {
                MapOptions ui = DCUIManager.Instance.GetUIComponent("OptionScreen") as MapOptions;
                ui.Show();
                DCUIManager.Instance.Show("OptionScreen");
                if (mapCamera != null) {
                    mapCamera.enabled = true;
                }
            } else {
                pause.ShowWithoutDim();
            }
        });
    }

    public void NextPage() {
        Page++;
    }

    public void PrevPage() {
        Page--;
    }

    void OnDestroy() {
        bundle = null;
        howToPages = null;
        pause = null;
        mapCamera = null;
    }
}
