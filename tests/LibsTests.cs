using System;
using System.Collections.Generic;
using Xunit;

public class LibsTests
{
	[Fact]
	public void AlphanumComparerSortsNumbersByValue()
	{
		List<string> names = new List<string> { "level10", "level2", "level1", "a10b", "a10a" };
		names.Sort((x, y) => new AlphanumComparatorFast().Compare(x, y));
		Assert.Equal(new[] { "a10a", "a10b", "level1", "level2", "level10" }, names);
		Assert.Equal(0, new AlphanumComparatorFast().Compare(3, "x"));
	}

	[Theory]
	[InlineData(45f, "45s")]
	[InlineData(125f, "2m5s")]
	[InlineData(3725f, "1h2m")]
	[InlineData(7200f, "2h")]
	[InlineData(0.4f, "")]
	public void SecondsBecomeTheTimeTextTheGameShows(float seconds, string text)
	{
		Assert.Equal(text, DCConvertFloatToTimeText.Convert(seconds));
	}

	[Fact]
	public void StringIntDictionaryRefusesADuplicateKey()
	{
		DCSerializableStringIntDictionary goals = new DCSerializableStringIntDictionary();
		goals.Add("pearl", 3);
		goals.Set("pearl", 5);
		Assert.Equal(5, goals.Get("pearl"));
		Assert.Throws<ArgumentException>(() => goals.Add("pearl", 1));
	}

	[Fact]
	public void AssetUtilsArrayHelpersInsertRemoveAndSwap()
	{
		int[] a = BCAssetUtils.AddToArray(new[] { 1, 3 }, 2, 1);
		Assert.Equal(new[] { 1, 2, 3 }, a);
		Assert.Equal(new[] { 1, 2, 3, 4 }, BCAssetUtils.AddToArray(a, 4));
		Assert.Equal(new[] { 1, 3 }, BCAssetUtils.RemoveFromArray(a, 1));
		Assert.Equal(new[] { 3, 2, 1 }, BCAssetUtils.SwapArrayComponents(new[] { 1, 2, 3 }, 0, 2));
		Assert.Equal(new[] { 1, 3 }, BCAssetUtils.AddToArray(new[] { 1, 3 }, 9, 5));
	}
}
