using Xunit;

public class LibsTests
{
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
}
