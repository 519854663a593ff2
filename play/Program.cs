// The host's part: Unity's player loop driving the game's scripts on the engine stand-in.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		foreach (string arg in args)
		{
			string[] parts = arg.Split(':');
			switch (parts[0])
			{
			case "frames":
				for (int i = int.Parse(parts[1]); i > 0; i--) EngineHost.Frame();
				break;
			case "seconds":
				EngineHost.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
				break;
			default:
				Console.WriteLine("unknown command: " + arg);
				return 1;
			}
		}
		Console.WriteLine("frames: " + Time.frameCount + ", time: " + Time.time.ToString("F2", CultureInfo.InvariantCulture));
		return 0;
	}
}
