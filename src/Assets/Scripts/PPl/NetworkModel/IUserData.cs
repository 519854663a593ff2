public interface IUserData
{
	void GenerateDefaultData();
}
