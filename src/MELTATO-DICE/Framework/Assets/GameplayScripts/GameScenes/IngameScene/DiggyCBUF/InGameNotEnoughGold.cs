/// <summary>
/// The in-level notice that the player has too little gold.
/// </summary>
public class InGameNotEnoughGold : uGUIScreen
{
}
