using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tells the player that the board has no valid moves left, then calls back.
/// </summary>
public class NoValidMovesPopup : uGUIScreen
{
    [SerializeField] private float displayTime = 2f;

    public void Show(Action onComplete)
    {
        this.Show();
        this.StartCoroutine(this.HideAfterDisplay(onComplete));
    }

    private IEnumerator HideAfterDisplay(Action onComplete)
    {
        yield return new WaitForSeconds(this.displayTime);

        this.Hide();
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
