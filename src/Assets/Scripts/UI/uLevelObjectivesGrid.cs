public class uLevelObjectivesGrid : uInGameObjectiveGrid
{
}
