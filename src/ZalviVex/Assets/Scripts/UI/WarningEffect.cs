/*
 * Pulsing warning on a text label. The label's colour loops between dimColor and its starting
 * colour, while a duplicate label repeatedly grows and fades out as a ghost. WarnEffect restarts
 * both with a new period, and StopWarning kills any running sequences and hides both labels.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class WarningEffect : MonoBehaviour {

    [SerializeField] Text actualText;
    [SerializeField] Text duplicate;

    [SerializeField] Color dimColor;
    Color originalColor;

    Sequence colorSequence;
    Sequence ghostScaling;
    Sequence ghostFading;

    /// <summary>
    /// WarnEffect multiplies its argument by this. With the default 1.5, an argument of 0.5 gives a
    /// 0.75-second pulse.
    /// </summary>
    [SerializeField] float slowestPulseRate = 1.5f;

    private float pulseRate = 1f;

    void Awake() {
        // Captured on Awake so that restarts return to the colour the label had then, not to a
        // dimmed mid-tween colour.
        originalColor = actualText.color;
    }

    public void WarnEffect(float pulseRate) {
        this.pulseRate = pulseRate * slowestPulseRate;
        // Kills any sequences left from a previous call. StopWarning also hides both labels, and
        // the next two calls make them active again.
        StopWarning();
        WarnWithTextColor();
        WarnWithGhosting();
    }

    void WarnWithTextColor() {
        actualText.gameObject.SetActive(true);
        colorSequence = new Sequence();
        TweenParms _parms = new TweenParms();

        _parms.Prop("color", dimColor);
        _parms.Ease(EaseType.EaseOutQuad);
        colorSequence.Append(HOTween.To(actualText, pulseRate * 0.5f, _parms));

        // NewProp replaces the colour target on the same parms. Each half takes half the period,
        // so one loop lasts pulseRate.
        _parms.NewProp("color", originalColor);
        _parms.Ease(EaseType.EaseInQuad);
        colorSequence.Append(HOTween.To(actualText, pulseRate * 0.5f, _parms));

        colorSequence.loops = -1;
        colorSequence.Play();

    }

    void WarnWithGhosting() {
        duplicate.gameObject.SetActive(true);
        Vector3 _scaleTo = new Vector3(2.5f, 2.5f, 2.5f);
        duplicate.transform.localScale = Vector3.one;
        Color _color = duplicate.color;
        _color.a = 1f;
        duplicate.color = _color; 
        // Only the copy used as the tween target gets zero alpha; the label itself starts fully
        // opaque.
        _color.a = 0f; // SO IT CAN EASE

        ghostScaling = new Sequence();
        ghostScaling.loops = -1;
        // Each loop waits 85% of the period, then scales the ghost to 2.5 over a full period.
        ghostScaling.Append(HOTween.To(duplicate.transform, pulseRate, (new TweenParms().Prop("localScale", _scaleTo).Ease(EaseType.EaseOutCubic).Delay(pulseRate * 0.85f))));

        ghostFading = new Sequence();
        ghostFading.loops = -1;
        ghostFading.Append(HOTween.To(duplicate, pulseRate, (new TweenParms().Prop("color", _color).Ease(EaseType.EaseOutCubic).Delay(pulseRate * 0.85f))));

        ghostScaling.Play();
        ghostFading.Play();
    }

    public void StopWarning() {
        if(colorSequence != null && !colorSequence.isComplete) {
            colorSequence.Kill();
        }
        if(ghostScaling != null && !ghostScaling.isComplete) {
            ghostScaling.Kill();
        }
        if(ghostFading != null && !ghostFading.isComplete) {
            ghostFading.Kill();
        }
        actualText.gameObject.SetActive(false);
        duplicate.gameObject.SetActive(false);
    }
}
