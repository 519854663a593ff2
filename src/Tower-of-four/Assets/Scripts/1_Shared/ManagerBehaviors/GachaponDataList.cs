using System.Collections.Generic;

public class GachaponDataList : List<GachaponData>, IUserData
{
	public GachaponDataList()
	{
	}

	public GachaponDataList(GachaponDataList other) : base(other)
	{
	}

	public void GenerateDefaultData()
	{
		this.Clear();
	}
}
