/*
 * Relays cutscene progress to whoever set the public callbacks: OnCanSkip and OnComplete invoke
 * them only if set, and completion passes the serialized cutscene id; OnLastSecond has an empty
 * body.
 */
using UnityEngine;

public class BCCutsceneEvent : MonoBehaviour
{
    [SerializeField]
    private string cutsceneId;

    public System.Action onCutsceneInvokeCallback;
    public System.Action onCanSkipCallback;
    public System.Action<string> onCompleteCallback;


    public void OnCanSkip()
    {
        if(onCanSkipCallback != null)
        {
            onCanSkipCallback();
        }
    }

    public void OnLastSecond()
    {
    }

    public void OnComplete()
    {
        if(onCompleteCallback != null)
        {
            onCompleteCallback(cutsceneId);
        }
    }
}
