using JsonFx.Json;
using Xunit;

public class BoardDataTests
{
	[Fact]
	public void NewBoardHasStartAndEndTilesAndSurvivesJson()
	{
		DCBoardData board = new DCBoardData();
		board.InitializeDaBurd("Dirt", "Red");
		Assert.Equal("Start Tile", board.tileLayer[0][0]);
		Assert.Equal("End Tile", board.tileLayer[9][9]);
		Assert.Equal("Normal", board.bombTypes[4][4]);
		Assert.Equal("r", board.cageLayer[2][3]);

		board.cubeLayer[1][2] = "Blue";
		DCBoardData back = JsonReader.Deserialize<DCBoardData>(JsonWriter.Serialize(board));
		Assert.Equal("Blue", back.cubeLayer[1][2]);
		Assert.Equal("Red", back.cubeLayer[1][3]);
		Assert.Equal("End Tile", back.tileLayer[9][9]);
		Assert.False(back.whirlPools[0][0]);
	}
}
