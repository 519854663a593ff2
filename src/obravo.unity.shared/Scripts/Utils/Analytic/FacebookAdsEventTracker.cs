/*
 * Reports activation, levels, purchases, credit spending, achievements, screens, content views,
 * tutorial completion and retry counts as Facebook SDK app events. Each method first builds its
 * own parameter dictionary and then sends only if FB.IsInitialized. Calls made before the SDK is
 * ready are dropped; nothing is kept to send later.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacebookAdsEventTracker : IAdsEventTracker
{
    public void ActivateApp()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
    }

    public void AchievedLevel(string level)
    {
        Dictionary<string, object> pars = createParmeterObject();
        pars.Add("fb_level", level);

        if (FB.IsInitialized)
        {
            FB.AppEvents.LogEvent("fb_mobile_level_achieved", null, pars);
        }
    }

    public void Purchase(string transactionId, string productId, double price)
    {
        Dictionary<string, object> pars = createParmeterObject();
        pars.Add("productId", productId);

        if (FB.IsInitialized)
        {
            // Logged as a purchase in USD. The double price is narrowed to float, and productId is
            // the only extra parameter.
            FB.AppEvents.LogPurchase((float)price, "USD", pars);
        }
    }

    public void SpentCredits(float value, string contentType, string contentId = null)
    {
        Dictionary<string, object> pars = createParmeterObject();

        pars.Add("fb_content_type", contentType);
        // fb_content_id is added only when a value is given, so the parameter is left out rather
        // than sent as null.
        if (contentId != null)
        {
            pars.Add("fb_content_id", contentId);
        }

        if (FB.IsInitialized)
        {
            FB.AppEvents.LogEvent("fb_mobile_spent_credits", value, pars);
        }
    }

    public void UnlockAchievement(string description)
    {
        Dictionary<string, object> pars = createParmeterObject();
        pars.Add("fb_description", description);

        if (FB.IsInitialized)
        {
            FB.AppEvents.LogEvent("fb_mobile_achievement_unlocked", null, pars);
        }
    }

    public void ViewedScreen(string screenName)
    {
        Dictionary<string, object> pars = createParmeterObject();
        pars.Add("ScreenName", screenName);

        if (FB.IsInitialized)
        {
            FB.AppEvents.LogEvent("ViewScreen", null, pars);
        }
    }

    public void ViewedContent(string contentType, string contentId = null,
                              float? price = null)
    {
        Dictionary<string, object> pars = createParmeterObject();
        pars.Add("fb_content_type", contentType);
        if (contentId != null)
        {
            pars.Add("fb_content_id", contentId);
        }

        if (FB.IsInitialized)
        {
            // The nullable price is passed as the event's optional numeric value.
            FB.AppEvents.LogEvent("fb_mobile_content_view", price, pars);
        }
    }

    public void CompletedTutorial()
    {
        Dictionary<string, object> pars = createParmeterObject();
        pars.Add("fb_content_id", "FirstTutorial");
        // fb_success is the integer 1, and the content ID is always "FirstTutorial".
        pars.Add("fb_success", 1);

        if (FB.IsInitialized)
        {
            FB.AppEvents.LogEvent("fb_mobile_tutorial_completion", null, pars);
        }
    }

    public void LastLevelRetryCount(int count)
    {
        if (FB.IsInitialized)
        {
            // The count is sent as the event's numeric value, with no parameters.
            FB.AppEvents.LogEvent("LastLevelRetryCount", count, null);
        }
    }

    /// <summary>
    /// Returns a new empty dictionary on every call, so parameters from one event never carry over
    /// to another.
    /// </summary>
    private Dictionary<string, object> createParmeterObject()
    {
        return new Dictionary<string, object>();
    }
}
