/*
 * Sends purchases, credit spending, tutorial completion and retry counts to Google Analytics
 * through the GoogleAnalyticsV3 instance passed to the constructor. Each of these returns early in
 * debug builds, so nothing is sent there. The remaining methods do nothing.
 */
using UnityEngine;

    public class GoogleAdsEventTracker : IAdsEventTracker
    {
        private GoogleAnalyticsV3 analytic;

        public GoogleAdsEventTracker(GoogleAnalyticsV3 analytic)
        {
            this.analytic = analytic;
        }

        public void ActivateApp()
        {
            //not used at the moment
        }

        public void AchievedLevel(string level)
        {
            //not used at the moment
        }

        public void Purchase(string transactionId, string productId, double price)
        {
            if (Debug.isDebugBuild)
                return;
            // The item and the transaction share transactionId, so Google Analytics links them.
            // productId fills two of the item fields, the quantity is 1 and the currency is USD.
            analytic.LogItem(transactionId, productId, productId, "HardCurrency", price, 1, "USD");
            // The transaction total is the item's price, with the two amounts after it set to
            // zero.
            analytic.LogTransaction(transactionId, "Gold Shop", price, 0, 0, "USD");
        }

        public void SpentCredits(float value, string contentType, string contentId = null)
        {
            if (Debug.isDebugBuild)
                return;
            // The float value is cast to long, which drops the fraction: 12.7 credits are sent as
            // 12. contentType becomes part of the action name, so each content type is its own
            // action.
            analytic.LogEvent(
                new EventHitBuilder().SetEventCategory("UserAction").SetEventAction("SpentCredit : " + contentType).SetEventValue((long)value)
            );
        }

        public void UnlockAchievement(string description)
        {
        }

        public void ViewedScreen(string screenName)
        {
            //not used at the moment
        }

        public void ViewedContent(string contentType, string contentId = null,
            float? price = null)
        {
        }

        public void CompletedTutorial()
        {
            if (Debug.isDebugBuild)
                return;
            analytic.LogEvent(
                new EventHitBuilder().SetEventCategory("UserAction").SetEventAction("CompletedTutorial")
            );
        }

        public void LastLevelRetryCount(int count)
        {
            if (Debug.isDebugBuild)
                return;
            // The retry count is sent as the event value under a fixed action name.
            analytic.LogEvent(
                new EventHitBuilder().SetEventCategory("UserAction").SetEventAction("LastLevelRetryCount").SetEventValue(count)
            );
        }
    }
