using System.Xml.Serialization;
/// <summary>
/// SAMPLE: Test Module Custom Item definition
/// </summary>


public class TestGiftData
{
    [XmlAttribute] public string GiftType;
    /// <summary>
    /// Nullable. Merging identifies an entry by GiftType together with LevelId.
    /// </summary>
    [XmlAttribute] public int? LevelId;
    [XmlAttribute] public int Quantity;
}
