/// <summary>
/// The lost level's screen under its older name.
/// </summary>
public class LoseResultUI : uLoseResultUI
{
}
