/// <summary>
/// String constant naming a scene, shared by everything that refers to it.
/// </summary>
public class DCSceneNames
{
	public const string Bubblepedia = "Bubblepedia";
}
