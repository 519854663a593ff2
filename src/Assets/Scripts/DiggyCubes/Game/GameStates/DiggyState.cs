/// <summary>
/// Base of the states of the Diggy Cubes game flow.
/// </summary>
public abstract class DiggyState
{
}
