/*
 * A lazily created singleton that carries hatch data between scenes. Setting GachaponId looks up
 * the display name and rarity from DCGachaponDataManager. Other code reads and writes the public
 * flags directly and advances a tutorial counter.
 */
using UnityEngine;
using Talretro.BC2;

public class EggHatchingScreenCommunicator {
	
	private static EggHatchingScreenCommunicator _INSTANCE;
	
	public bool isSuperEgg;
	
	private GachaponRarity rarity;
	public GachaponRarity Rarity {
		get {
			return rarity;
		}
	}
	
	private string gachaponName;
	public string GachaponName {
		get {
			return gachaponName;
		}
	}
	
	private string gachaponId;
	public string GachaponId {
		get {
			return gachaponId;
		}
		// Name and rarity are refreshed only here, so they are valid only after an id has been
		// set.
		set {
			gachaponId = value;
			LoadGachaponData();
		}
	}
	
	private int mapTriggerProgress;
	public int MapTriggerProgress {
		get {
			return mapTriggerProgress;
		}
	}
	
	public bool isFromHatchingScreen;
	public bool isInTutorial;
	
	private EggHatchingScreenCommunicator() {
	}
	
	public static EggHatchingScreenCommunicator GetInstance() {
		if(_INSTANCE == null) {
			_INSTANCE = new EggHatchingScreenCommunicator();
		}
		
		return _INSTANCE;
	}
	
	private void LoadGachaponData() {
		gachaponName =
			DCGachaponDataManager
				.GetInstance().GetGachaponData(gachaponId).displayName;
		rarity =
			DCGachaponDataManager
				.GetInstance().GetGachaponData(gachaponId).rarity;
	}
	
	public void ProgressMapTutorial() {
		mapTriggerProgress++;
	}
}
