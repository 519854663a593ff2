using Xunit;

public class BoardDataTests
{
	[Fact]
	public void NewBoardHasStartAndEndTiles()
	{
		DCBoardData board = new DCBoardData();
		board.InitializeDaBurd("Dirt", "Red");
		Assert.Equal("Start Tile", board.tileLayer[0][0]);
		Assert.Equal("End Tile", board.tileLayer[9][9]);
		Assert.Equal("Normal", board.bombTypes[4][4]);
		Assert.Equal("r", board.cageLayer[2][3]);
	}
}
