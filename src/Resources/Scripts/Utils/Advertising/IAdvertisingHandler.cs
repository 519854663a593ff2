using System;

public interface IAdvertisingHandler
{
	void Initialize();

	void SendAdvertisingToken();

	void SetBackendHandler(IBackendHandler backendHandler);

	void RegisterService(Type type, IAdvertisingService adService);

	void InitAdService(Type type, bool testMode = false);

	void Show(Action<AdvertisingHandler.AdShowResult> onCompleted);
}
