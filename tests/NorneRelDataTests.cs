using System.Collections.Generic;
using NorneRel.Data;
using Xunit;

public class NorneRelDataTests
{
	public class Pet
	{
		public float mana;
		public bool unlocked;
	}

	public class Save
	{
		public int level;
		public string name;
		public int[] scores;
		public List<string> pets;
		public Pet pet;
		public Dictionary<string, int> items;
	}

	static KeyValueStorage Flatten(Save save)
	{
		KeyValueStorage storage = new KeyValueStorage();
		new ConvertToKV<Save>("save").Convert(save, (key, value) => storage.Add(key, value == null ? null : value.ToString()));
		return storage;
	}

	[Fact]
	public void SaveDataFlattensToKeyValuesAndComesBack()
	{
		Save save = new Save
		{
			level = 12, name = "diggy", scores = new[] { 3, 1, 2 }, pets = new List<string> { "eel", "crab" },
			pet = new Pet { mana = 0.5f, unlocked = true }, items = new Dictionary<string, int> { { "gold", 40 } }
		};
		KeyValueStorage storage = Flatten(save);

		Assert.Equal("12", storage.Get("save-level"));
		Assert.Equal("3|1|2", storage.Get("save-scores"));
		Assert.Equal("0.5", storage.Get("save-pet-mana"));

		Save back = new ConvertToObject<Save>("save").Convert(storage.Get);
		Assert.Equal(12, back.level);
		Assert.Equal("diggy", back.name);
		Assert.Equal(new[] { 3, 1, 2 }, back.scores);
		Assert.Equal(new List<string> { "eel", "crab" }, back.pets);
		Assert.Equal(0.5f, back.pet.mana);
		Assert.True(back.pet.unlocked);
		Assert.Equal(40, back.items["gold"]);
	}

	[Fact]
	public void NothingStoredGivesNoObject()
	{
		Assert.Null(new ConvertToObject<Save>("save").Convert(key => null));
	}
}
