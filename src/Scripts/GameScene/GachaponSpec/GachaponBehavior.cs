/// <summary>
/// The passive behaviours a gachapon may have, under the name the game scene uses for them.
/// </summary>
public static class GachaponBehavior
{
	public const PassiveGachaponBehavior BRING_BONUS = PassiveGachaponBehavior.BRING_BONUS;
}
