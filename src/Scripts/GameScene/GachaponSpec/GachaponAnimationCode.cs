public enum GachaponAnimationCode
{
	None,
	InkSplash,
	LightOrb,
	Rainbow,
	SamuraiSlash,
	ShootBubbles,
	ShootPlunger,
	ShootShuriken
}
