/*
 * Wraps Unity's Social API for sign-in, achievements, leaderboards and their built-in screens.
 * Each call passes the platform's success flag to an optional callback, and a null callback is
 * ignored. Every method is virtual, so a subclass can replace it.
 */
using UnityEngine;

public class SocialAPIHelper
{
    public delegate void OnCompleteDelegate(bool success);

    public SocialAPIHelper()
    {
    }

    public virtual void SignIn(OnCompleteDelegate onComplete)
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (onComplete != null)
            {
                onComplete(success);
            }
        });
    }

    /// <summary>
    /// Reports 0 percent progress, which reveals the achievement without completing it.
    /// </summary>
    public virtual void RevealAchievement(string id, OnCompleteDelegate onComplete)
    {
        Social.ReportProgress(id, 0.0d, (bool success) =>
        {
            if (onComplete != null)
            {
                onComplete(success);
            }
        });
    }

    /// <summary>
    /// Reports 100 percent progress, which completes the achievement.
    /// </summary>
    public virtual void UnlockAchievement(string id, OnCompleteDelegate onComplete)
    {
        Social.ReportProgress(id, 100.0d, (bool success) =>
        {
            if (onComplete != null)
            {
                onComplete(success);
            }
        });
    }

    public virtual void PostScore(string leaderboardId, int score, OnCompleteDelegate onComplete)
    {
        Social.ReportScore(score, leaderboardId, (bool success) =>
        {
            if (onComplete != null)
            {
                onComplete(success);
            }
        });
    }

    /// <summary>
    /// Opens the platform's achievement screen; there is no completion callback.
    /// </summary>
    public virtual void ShowAchievementUI()
    {
        Social.ShowAchievementsUI();
    }

    public virtual void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }
}
