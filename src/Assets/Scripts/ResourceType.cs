public enum ResourceType
{
	Pearl,
	Shell,
	CoralReef
}
