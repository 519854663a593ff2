/// <summary>
/// The won level's screen under its older name.
/// </summary>
public class WinResultUI : uWinResultUI
{
}
