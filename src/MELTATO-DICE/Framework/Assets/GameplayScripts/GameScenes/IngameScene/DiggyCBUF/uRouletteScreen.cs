using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lucky spin offered when the moves run out: a spin draws one of the wheel's prizes (nothing, a heart, five
/// more moves); the screen is complete when the player leaves it.
/// </summary>
public class uRouletteScreen : uGUIScreen
{
    public const int PAID_SPIN_GOLD = 2;

    [SerializeField] private List<DCRouletteScreen.RouletteReward> prizes = new List<DCRouletteScreen.RouletteReward>()
    {
        DCRouletteScreen.RouletteReward.Fail,
        DCRouletteScreen.RouletteReward.Heart,
        DCRouletteScreen.RouletteReward.PlusFiveMoves
    };

    [SerializeField] private Text messageLabel;

    private bool complete;

    /// <summary>
    /// True once the player has left the roulette (DCRouletteState reads it each frame, and goes on when it is); the
    /// reading takes it, so the next time the moves run out the roulette waits for the player again.
    /// </summary>
    public bool isRouletteScreenComplete
    {
        get
        {
            bool wasComplete = this.complete;
            this.complete = false;
            return wasComplete;
        }
    }

    public void FreeSpinAction()
    {
        if (!PlayerProfile.GetInstance().IsVideoAdAvailable())
        {
            this.messageLabel.text = "No video to watch for a free spin now";
            return;
        }

        PlayerProfile.GetInstance().SetVideoAdCooldownDate(System.DateTime.Now.AddSeconds(GameConstants.VIDEO_AD_COOLDOWN_SECONDS));
        this.Spin(true);
    }

    public void PaidSpinAction()
    {
        if (PlayerProfile.GetInstance().GetGold() < PAID_SPIN_GOLD)
        {
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.RouletteScreen;
            uGetGoldScreen goldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
            goldScreen.SetPanelToGold();
            goldScreen.SetScreenToOpen("RouletteScreen");
            uGUIScreenManager.GetInstance().Show("GetGold");
            return;
        }

        DCPurchasingHelper.BuyAdditionalMoves(PAID_SPIN_GOLD, (bool success) =>
        {
            if (success)
            {
                this.Spin(false);
            }
        });
    }

    /// <summary>
    /// Leaves the roulette and goes back to the level.
    /// </summary>
    public void EndButtonAction()
    {
        this.complete = true;
        uGUIScreenManager.GetInstance().Show("InGameHUD");
    }

    private void Spin(bool freeSpin)
    {
        DCRouletteScreen.RouletteReward reward = this.prizes[Random.Range(0, this.prizes.Count)];

        this.messageLabel.text = reward == DCRouletteScreen.RouletteReward.Heart ? "You won a heart!"
            : reward == DCRouletteScreen.RouletteReward.PlusFiveMoves ? "You won five more moves!" : "No prize this time";

        switch (reward)
        {
            case DCRouletteScreen.RouletteReward.Heart:
                PlayerProfile.GetInstance().DebugSetHearts(PlayerProfile.GetInstance().GetHearts() + 1);
                break;

            case DCRouletteScreen.RouletteReward.PlusFiveMoves:
                DiggyCubesGameScene.Instance.AddFiveMoves();
                AnalyticsManager.GetInstance().GetAnalytics().Plus5Moves(freeSpin, !freeSpin);
                break;
        }

        AnalyticsManager.GetInstance().GetAnalytics().Roulette(freeSpin ? "YES" : "NO", freeSpin ? "NO" : "YES",
            reward == DCRouletteScreen.RouletteReward.Heart ? "YES" : "NO", reward == DCRouletteScreen.RouletteReward.PlusFiveMoves ? "YES" : "NO");
    }
}
