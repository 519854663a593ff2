public enum LevelConstraint
{
}
