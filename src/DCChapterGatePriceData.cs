/*
 * Holds per-gate unlock prices in four currencies, plus a JSON-named list type for reading them
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable][JsonFx.Json.JsonName("DCChapterGatePriceDataList")]
public class DCChapterGatePriceDataList:List<DCChapterGatePriceData>{}

[System.Serializable]
public class DCChapterGatePriceData{
	public int goldCost;
	public int coralReefCost;
	public int pearlCost;
	public int shellCost;
	public int gateId;
}
