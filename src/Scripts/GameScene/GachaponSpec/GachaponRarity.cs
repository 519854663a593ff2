public enum GachaponRarity
{
	Common,
	Rare,
	Super
}
