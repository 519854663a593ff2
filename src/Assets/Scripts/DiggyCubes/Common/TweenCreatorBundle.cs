using UnityEngine;

public class TweenCreatorBundle : MonoBehaviour
{
    public TweenCreator GetSequence(string sequenceId)
    {
        foreach (TweenCreator creator in GetComponentsInChildren<TweenCreator>(true))
        {
            if (creator.SequenceId == sequenceId)
            {
                return creator;
            }
        }
        return null;
    }

    public void StopAllSequences()
    {
        foreach (TweenCreator creator in GetComponentsInChildren<TweenCreator>(true))
        {
            creator.StopSequence();
        }
    }
}
