using System;

public interface IAdvertisingService
{
	bool IsInitialized { get; }

	void Init(bool testMode);

	void Show(Action<AdvertisingHandler.AdShowResult> onCompleted);

	void Dispose();
}
