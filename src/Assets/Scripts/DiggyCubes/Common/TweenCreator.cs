using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class TweenCreator : MonoBehaviour
{
    [SerializeField]
    string sequenceId;

    [SerializeField]
    List<TweenTargets> targets = new List<TweenTargets>();

    Sequence sequence;

    public string SequenceId
    {
        get
        {
            return sequenceId;
        }
    }

    public void BeginSequence(TweenDelegate.TweenCallback callback = null)
    {
        StopSequence();
        sequence = new Sequence(new SequenceParms().OnComplete(callback));
        foreach (TweenTargets target in targets)
        {
            if (!target.UseCurrent)
            {
                target.Target.GetType().GetProperty(target.Property).SetValue(target.Target, target.From, null);
            }
            object value = target.AppendValues ? target.AppendedValue : target.Value;
            sequence.Insert(target.Delay, HOTween.To(target.Target, target.Duration, new TweenParms().Prop(target.Property, value).Ease(target.Easing)));
        }
        sequence.Play();
    }

    public void StopSequence()
    {
        if (sequence != null)
        {
            sequence.Kill();
            sequence = null;
        }
    }
}
