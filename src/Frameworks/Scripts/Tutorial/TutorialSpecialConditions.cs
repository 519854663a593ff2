public static class TutorialSpecialConditions
{
	private const string BUBBLEPEDIA_STRUCTURE = "SHIPWRECK_AREA";

	public static bool IsBubblePedia()
	{
		PlayerProfile profile = PlayerProfile.GetInstance();
		return !profile.IsTutorialComplete("IntroduceBubblePedia") &&
			profile.IsStructureBuilt(BUBBLEPEDIA_STRUCTURE);
	}

	public static bool IsBubblePediaScene()
	{
		return PlayerProfile.GetInstance().IsTutorialComplete("IntroduceBubblePedia");
	}

	public static bool IsExtraManaTutorial()
	{
		PlayerProfile profile = PlayerProfile.GetInstance();
		return !profile.IsTutorialComplete("BuyExtraMana") &&
			profile.IsTutorialComplete("IntroduceBubblePediaScene") &&
			profile.GetCurrentlyEquippedPubs().Length > 0;
	}

	public static bool IsPUBSlotTutorial()
	{
		PlayerProfile profile = PlayerProfile.GetInstance();
		return !profile.IsTutorialComplete("BuyPUBThirdSlot") &&
			profile.IsTutorialComplete("BuyExtraMana") &&
			profile.GetListOfPubInInventory().Length > profile.GetNumberOfPubSlots();
	}
}
