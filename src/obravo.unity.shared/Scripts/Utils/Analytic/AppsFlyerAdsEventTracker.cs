/*
 * Reports launch, purchase, gate, tutorial, social and custom events to AppsFlyer, but only in
 * release builds. The constructor configures the SDK right away, while each tracking method checks
 * isReleaseBuild first and otherwise does nothing. A purchase is reported with the product's name
 * and default price, both looked up by productId in the two tables given at construction. Several
 * interface methods have empty bodies.
 */
using System.Collections.Generic;
using UnityEngine;

    public class AppsFlyerAdsEventTracker : IAdsEventTracker
    {
        private Dictionary<string, string> productIdNameDict;
        private Dictionary<string, float> productIdDefaultPriceDict;
        /// <summary>
        /// Computed once when the object is built. It is false in the editor and in debug builds,
        /// which keeps those sessions out of AppsFlyer data.
        /// </summary>
        private bool isReleaseBuild = !(Application.isEditor || Debug.isDebugBuild);
        public AppsFlyerAdsEventTracker(string devKey,
            Dictionary<string, string> productIdNameDict,
            Dictionary<string, float> productIdDefaultPriceDict,
            string appId = null)
        {
            // A null or empty appId skips setAppID.
            if (!string.IsNullOrEmpty(appId))
            {
                AppsFlyer.setAppID(appId);
            }
            // The device's unique identifier becomes the customer user ID, so all events from one
            // device share that ID.
            AppsFlyer.setCustomerUserID(SystemInfo.deviceUniqueIdentifier);
            AppsFlyer.setAppsFlyerKey(devKey);
            this.productIdNameDict = productIdNameDict;
            this.productIdDefaultPriceDict = productIdDefaultPriceDict;
        }
        
        public void ActivateApp()
        {
            if (isReleaseBuild)
            {
                AppsFlyer.trackAppLaunch();
            }
        }
        
        public void AchievedLevel(string level)
        {
            //not used at the moment
        }
        
        public void Purchase(string transactionId, string productId, double price)
        {
            if (isReleaseBuild)
            {
                // Both lookups throw KeyNotFoundException if productId is missing from either
                // table. The value sent is the table's default price as text. For example, a
                // product named "Small" sends "Purchase_Product_Small" with its table price.
                string priceStr = productIdDefaultPriceDict[productId].ToString();
                AppsFlyer.trackEvent(string.Format("Purchase_Product_{0}", productIdNameDict[productId]), priceStr);
            }
        }
        
        public void UnlockGate(string gateID)
        {
            if (isReleaseBuild)
            {
                // The gate ID is part of the event name, so each gate gets its own event; no value
                // is sent.
                AppsFlyer.trackEvent(string.Format("Gate_Unlocked_{0}", gateID), string.Empty);
            }
        }

        public void SpentCredits(float value, string contentType, string contentId = null)
        {
            //Not used at the moment
        }

        public void UnlockAchievement(string description)
        {
        }

        public void ViewedScreen(string screenName)
        {
        }

        public void ViewedContent(string contentType, string contentId = null,
            float? price = null)
        {
        }

        public void CompletedTutorial()
        {
            if (isReleaseBuild)
            {
                AppsFlyer.trackEvent("FinishTutorial", string.Empty);
            }
        }

        public void LastLevelRetryCount(int count)
        {
        }
        
        public void TrackSendMove()
        {
            if (isReleaseBuild)
            {
                // Each social event has a fixed name and sends an empty value, the same as the
                // default used by CustomEvent.
                AppsFlyer.trackEvent("SendMove", string.Empty);
            }
        }
        
        public void TrackSendHeart()
        {
            if (isReleaseBuild)
            {
                AppsFlyer.trackEvent("SendHeart", string.Empty);
            }
        }
        
        public void TrackSendGate()
        {
            if (isReleaseBuild)
            {
                AppsFlyer.trackEvent("SendGate", string.Empty);
            }
        }
        
        public void TrackRequestGate()
        {
            if (isReleaseBuild)
            {
                AppsFlyer.trackEvent("RequestGate", string.Empty);
            }
        }
        
        public void TrackRecieveGate()
        {
            if (isReleaseBuild)
            {
                AppsFlyer.trackEvent("RecieveGate", string.Empty);
            }
        }
        
        public void TrackRequestHeart()
        {
            if (isReleaseBuild)
            {
                AppsFlyer.trackEvent("RequestHeart", string.Empty);
            }
        }

        public void FacebookLogin()
        {
            if (isReleaseBuild)
            {
                AppsFlyer.trackEvent("FacebookLogin", string.Empty);
            }
        }

        public void CustomEvent(string eventName, string eventValue = "")
        {
            if (isReleaseBuild)
            {
                // The name and value are passed through unchanged. The value defaults to an empty
                // string, as in the fixed events above.
                AppsFlyer.trackEvent(eventName, eventValue);
            }
        }
    }
