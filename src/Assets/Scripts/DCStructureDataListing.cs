using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used for quick iteration of the structure data.
/// </summary>
public class DCStructureDataListing : List<DCStructureData> {

}
