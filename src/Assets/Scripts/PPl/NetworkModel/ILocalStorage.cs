public interface ILocalStorage
{
	T LoadUserData<T>(string key = null, bool createIfNotExist = true) where T : IUserData, new();

	void SaveUserData<T>(T data, string key = null) where T : IUserData;
}
