public enum PassiveGachaponBehavior
{
	NONE,
	BRING_BONUS
}
