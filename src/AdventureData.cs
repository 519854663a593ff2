using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The chapters of the adventure, as read from LevelData/AdventureData.xml.
/// </summary>
[XmlRoot("AdventureData")]
public class AdventureData : List<ChapterData>
{
}
