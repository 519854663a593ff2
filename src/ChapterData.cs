/// <summary>
/// A chapter of the adventure: its levels, from FirstLevelId to LastLevelId, and the gate that closes it.
/// </summary>
public class ChapterData
{
	public int ChapterId { get; set; }
	public int FirstLevelId { get; set; }
	public int LastLevelId { get; set; }
	public int GateId { get; set; }
	public int NumberOfPassportRequired { get; set; }
}
