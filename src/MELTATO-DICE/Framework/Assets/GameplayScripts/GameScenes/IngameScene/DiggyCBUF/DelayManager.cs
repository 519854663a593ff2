/// <summary>
/// Made by the game scene with the board's size and the callback that executes a delayed spawn.
/// </summary>
public class DelayManager<T>
{
	public delegate void ExecuteDelegate(T data);

	public DelayManager(int capacity, ExecuteDelegate onExecute)
	{
	}
}
