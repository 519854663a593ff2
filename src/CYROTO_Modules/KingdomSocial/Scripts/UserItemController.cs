using System;

/// <summary>
/// the player's hearts: one is used to play, they come back one by one after the heart cooldown
/// up to the number of heart slots
/// </summary>
public class UserItemController
{
    private readonly ILocalStorage localStorage;
    private readonly UserItem userItem;

    public UserItemController(ILocalStorage localStorage)
    {
        this.localStorage = localStorage;
        userItem = localStorage.LoadUserData<UserItem>();
        UpdateHeart();
    }

    public int Hearts
    {
        get { return userItem.Hearts; }
    }

    public int GetHeartSlotCount()
    {
        bool hasExtraSlots = PPLSDK.PlayerProgressStore != null
            && PPLSDK.PlayerProgressStore.GetPlayerProgress().PermanentBoosterList.Contains(PPLSDKConfig.inst.PlusMaxHeartBoosterName);
        return GameConstants.MIN_HEARTS_COUNT + (hasExtraSlots ? 1 : 0);
    }

    public bool IsHeartFull()
    {
        return userItem.Hearts >= GetHeartSlotCount();
    }

    public void UseHeart(uint count = 1)
    {
        UpdateHeart();
        if (IsHeartFull())
        {
            userItem.MostRecentTimeStamp = DateTime.UtcNow;
        }
        userItem.Hearts = Math.Max(0, userItem.Hearts - (int)count);
        save();
    }

    public void AddHeart(uint count)
    {
        userItem.Hearts += (int)count;
        if (IsHeartFull())
        {
            userItem.MostRecentTimeStamp = DateTime.UtcNow;
        }
        save();
    }

    // Gives back the hearts whose cooldown has passed since the last one came back
    public void UpdateHeart()
    {
        if (IsHeartFull())
        {
            return;
        }

        double cooldown = Math.Max(1d, PPLSDKConfig.inst.HeartCooldown);
        DateTime now = DateTime.UtcNow;
        DateTime since = userItem.MostRecentTimeStamp.ToUniversalTime();
        int recovered = (int)Math.Floor((now - since).TotalSeconds / cooldown);
        if (recovered <= 0)
        {
            return;
        }

        userItem.Hearts = Math.Min(GetHeartSlotCount(), userItem.Hearts + recovered);
        userItem.MostRecentTimeStamp = IsHeartFull() ? now : since.AddSeconds(recovered * cooldown);
        save();
    }

    public TimeSpan GetTimeToNextHeartFulfilment()
    {
        if (IsHeartFull())
        {
            return TimeSpan.Zero;
        }

        TimeSpan left = userItem.MostRecentTimeStamp.ToUniversalTime().AddSeconds(PPLSDKConfig.inst.HeartCooldown) - DateTime.UtcNow;
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    private void save()
    {
        localStorage.SaveUserData(userItem);
    }
}
