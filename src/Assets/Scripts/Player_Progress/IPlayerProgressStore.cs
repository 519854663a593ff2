using System;

public interface IPlayerProgressStore
{
    PlayerProgress GetPlayerProgress();

    ILocalStorage GetLocalStorage();

    void MergePlayerProgress(ILocalStorage previousLocalStorage, Action<bool> callback);

    void UnlockLevel(int levelId);

    void SetLevelScore(int levelId, int score);

    void IncreasePlayCount(int levelId);

    void AddPermanentBooster(string boosterName);

    void Reset();
}
