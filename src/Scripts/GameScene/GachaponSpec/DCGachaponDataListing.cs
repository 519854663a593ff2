using System.Collections.Generic;

using JsonFx.Json;

/// <summary>
/// List of DCGachapons.
/// </summary>
public class DCGachaponDataListing : List<DCGachaponData>
{
	/// <summary>
	/// Adds nothing to List; it is a named type for a JSON array of gachapon entries.
	/// </summary>
	public DCGachaponDataListing() 
	{ 
	}
}
