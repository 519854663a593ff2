/*
 * Builds the shop's scrollable list once, on Awake. It makes one row per gachapon id, alternates
 * between two prefabs, and has each row's uGachaElementDetails fill in its own data. CloseWindow
 * shows the screen held in screenToOpen.
 */
using UnityEngine;

public class uShopScreenListUI : uGUIScreen {

    [SerializeField] GameObject oddElementPrefab = null;
    [SerializeField] GameObject evenElementPrefab = null;

    // sub-managers
    [SerializeField] RectTransform scrollGridRect = null;
    [SerializeField] UnityEngine.UI.GridLayoutGroup scrollGrid = null;
    [SerializeField] float LIST_PADDING = 0;


    protected override void Awake() {
        base.Awake();
        rectTransform = GetComponent<RectTransform>();

        PopulateScrollView();
    }

    public override void Show() {
        base.Show();
    }

    public void CloseWindow() {
        uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);

    }

    void PopulateScrollView() {
        string[] _gachaponIds = DCGachaponDataManager.GetInstance().GetGachaponIds();

        //get scrollRect y
        Vector2 _listSize = scrollGridRect.sizeDelta;
        // Sizes the content to fit every row plus padding. With 100-unit cells, 10 spacing, 4 ids
        // and 20 padding, the height becomes 4 × 110 + 20 = 460.
        _listSize.y = (scrollGrid.cellSize.y + scrollGrid.spacing.y) * _gachaponIds.Length + LIST_PADDING;
        scrollGridRect.sizeDelta = _listSize;

        for(int i = 0; i < _gachaponIds.Length; i++) {
            var _gachaponId
                = _gachaponIds[i];

            GameObject _instance = null;

            // This is true for even i, so the first, third and fifth rows use oddElementPrefab.
            if((i+1) % 2 == 1) {

                _instance = (GameObject) Instantiate(oddElementPrefab) as GameObject;

            }
            else {

                _instance = (GameObject) Instantiate(evenElementPrefab) as GameObject;
            }


            // Passing false keeps the prefab's local layout rather than its world position, so the
            // grid can place the row.
            _instance.transform.SetParent(scrollGridRect, false);

            uGachaElementDetails _data = _instance.GetComponent<uGachaElementDetails>();
            _data.UpdateDisplayedData(_gachaponId);

        }

    }

}
