using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the commendations of a level (start, combos, win) one at a time.
/// </summary>
public class CommendationManager : MonoBehaviour
{
    public enum CommendationType
    {
        StartGame,
        TerrifishCombo,
        TerrifishComboWithPearl,
        FintasticCombo,
        FintasticComboWithPearl,
        LevelWin
    }

    [Serializable]
    public class Commendation
    {
        public CommendationType Type;
        public GameObject View;
    }

    [SerializeField]
    private List<Commendation> commendations = new List<Commendation>();

    [SerializeField]
    private float displayDuration = 1.5f;

    [SerializeField]
    private float hideDuration = 0.5f;

    /// <summary>
    /// Shows the commendation: onStart as it shows, onComplete after it was displayed, onHidden once it is gone.
    /// </summary>
    public void PlayCommendation(CommendationType type, Action onStart, Action onComplete, Action onHidden = null)
    {
        this.StartCoroutine(this.Play(type, onStart, onComplete, onHidden));
    }

    private IEnumerator Play(CommendationType type, Action onStart, Action onComplete, Action onHidden)
    {
        Commendation commendation = this.commendations.Find((item) => item.Type == type);
        GameObject view = commendation != null ? commendation.View : null;

        if (view != null)
        {
            view.SetActive(true);
        }
        if (onStart != null)
        {
            onStart();
        }

        yield return new WaitForSeconds(this.displayDuration);

        if (onComplete != null)
        {
            onComplete();
        }

        yield return new WaitForSeconds(this.hideDuration);

        if (view != null)
        {
            view.SetActive(false);
        }
        if (onHidden != null)
        {
            onHidden();
        }
    }
}
