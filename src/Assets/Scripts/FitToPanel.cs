/*
 * Scales its object uniformly so that a 1536 x 2048 reference layout fits the screen width. It
 * runs once on Awake and again from the context menu.
 */
using UnityEngine;

public class FitToPanel : MonoBehaviour {
    private float baseWidth = 1536f;
    private float baseHeight = 2048f;
    private bool destroyedFlag = false;

    void Awake() {
        ScreenSizeChanged();
    }

    [ContextMenu("Trigger Change")]
    void ScreenSizeChanged() {
        transform.localScale = Vector3.one;
        UpdateSize();
    }

    public void UpdateSize() {
        if (destroyedFlag) return;
        Vector3 originalPos = transform.localPosition;
                
        transform.localPosition = Vector3.zero;
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        // Example: a 1080 x 1920 screen gives factor 2048/1920 ≈ 1.067 and an adjusted width of ≈
        // 1152. The needed scale is then 1536/1152 ≈ 1.333, and the applied scale is its inverse,
        // 0.75.
        float factor = baseHeight / screenHeight;
        float adjustedWidth = screenWidth * factor;
        float neededScale = baseWidth / adjustedWidth;

        Vector3 scaleNeeded = new Vector3(neededScale, 1.0f, 0.0f);
        if (scaleNeeded.x < 1 && scaleNeeded.y < 1) {
            if (!DiggyCubesGameScene.DISABLE_LOGS) {
                Debug.Log("Scale Up " + gameObject.name);
            }
        } else if (scaleNeeded.x >= 1 || scaleNeeded.y >= 1) {
            float lowerScale = scaleNeeded.x;
            lowerScale = 1 / lowerScale;
            transform.localScale = new Vector3(lowerScale, lowerScale, lowerScale);
        }
        // The position is zeroed during the calculation and restored here, so the object's
        // placement is unchanged.
        transform.localPosition = originalPos;
    }


    void OnDestroy() {
        destroyedFlag = true;
        CancelInvoke("UpdateSize");
    }
}
