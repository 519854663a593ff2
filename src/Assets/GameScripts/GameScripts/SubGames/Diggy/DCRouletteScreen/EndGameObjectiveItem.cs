/*
 * One result slot: it shows an icon, an achieved/target count, and either a check mark or a fail
 * mark.
 */
using UnityEngine;

public class EndGameObjectiveItem : MonoBehaviour {
    [SerializeField] private UI2DSprite spriteIcon;
    [SerializeField] private UILabel objectiveCount;
    [SerializeField] private UISprite checkMark;
    [SerializeField] private UISprite failMark;

    private int achievedCount;
    private int targetCount;

    private void Start() {

    }

    public void ChangeSpriteIcon2D(Sprite newSprite) {
        spriteIcon.sprite2D = newSprite;
    }

    public void UpdateCount(int achievedCount, int targetCount) {
        this.achievedCount = achievedCount;
        this.targetCount = targetCount;
        // Only the text is clamped: 15 of 12 shows "12/12" and a negative count shows 0. The mark
        // uses the unclamped stored values.
        objectiveCount.text = Mathf.Clamp(this.achievedCount, 0, this.targetCount) + "/" + this.targetCount;

        UpdateMarkIcon();
    }

    private void UpdateMarkIcon() {
        // Both marks are optional. If either is missing, the mark update is skipped.
        if(checkMark == null || failMark == null) {
            return;
        }

        checkMark.gameObject.SetActive(false);
        failMark.gameObject.SetActive(false);

        // Reaching the target exactly counts as success: 12 of 12 shows the check mark.
        if (achievedCount >= targetCount) {
            checkMark.gameObject.SetActive(true);
        } else {
            failMark.gameObject.SetActive(true);
        }
    }

    private void OnDestroy() {
        spriteIcon = null;
        objectiveCount = null;
        checkMark = failMark = null;
    }
}
