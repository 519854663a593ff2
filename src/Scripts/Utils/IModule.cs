public interface IModule
{
	void Init(ILocalStorage localStorage, IBackendHandler backendHandler, ILocalStorage previousLocalStorage = null);
}
