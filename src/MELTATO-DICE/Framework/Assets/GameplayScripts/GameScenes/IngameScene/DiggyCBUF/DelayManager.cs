using System.Collections.Generic;

/// <summary>
/// Holds pieces of data each with a delay, and hands each one to the execute callback once its delay has run out.
/// </summary>
public class DelayManager<T>
{
	public delegate void ExecuteDelegate(T data);

	private class DelayedData
	{
		public T Data;
		public float TimeLeft;
	}

	private readonly List<DelayedData> pending;
	private readonly ExecuteDelegate onExecute;

	public DelayManager(int capacity, ExecuteDelegate onExecute)
	{
		pending = new List<DelayedData>(capacity > 0 ? capacity : 0);
		this.onExecute = onExecute;
	}

	public int Count
	{
		get { return pending.Count; }
	}

	public void Add(T data, float delay)
	{
		DelayedData delayed = new DelayedData();
		delayed.Data = data;
		delayed.TimeLeft = delay;
		pending.Add(delayed);
	}

	// Counts the delays down by deltaTime and executes those that ran out, in the order they were added.
	public void Update(float deltaTime)
	{
		List<DelayedData> due = new List<DelayedData>();
		foreach (DelayedData delayed in pending)
		{
			delayed.TimeLeft -= deltaTime;
			if (delayed.TimeLeft <= 0f)
				due.Add(delayed);
		}

		foreach (DelayedData delayed in due)
		{
			pending.Remove(delayed);
			if (onExecute != null)
				onExecute(delayed.Data);
		}
	}

	public void Clear()
	{
		pending.Clear();
	}
}
