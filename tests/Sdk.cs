using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Soomla.Store;
using UnityEngine;

// A fresh device for each test: its own persistent folder, a reset engine and plug-ins, and the code's
// server name sent to the given address (a loopback server, or a closed port for "no server").
public static class Sdk
{
	public const string ClosedServer = "http://127.0.0.1:1";

	// A new run of the program: the engine, the SDK's static state, the level list's and the game's singletons start over.
	public static void Restart()
	{
		EngineHost.Reset();
		FB.ResetForTest();
		foreach (FieldInfo field in new[] { typeof(PPLSDK), typeof(TempAdventureMapController) }.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
			if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
		foreach (Type type in typeof(PPLSDK).Assembly.GetTypes())
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (field.FieldType == type && !field.IsLiteral && !field.IsInitOnly && !type.ContainsGenericParameters) field.SetValue(null, null);
	}

	public static void NewDevice(string server)
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "diggycubes-test-" + Guid.NewGuid().ToString("N")));
		Route(server);
		Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
		Restart();
		SoomlaStore.ResetForTest();
		typeof(SoomlaGoldMarket).GetField("soomlaInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	public static void Route(string server)
	{
		Environment.SetEnvironmentVariable("UNITY_WWW_HOSTS", "https://bubblecubes-test.example=" + server);
	}

	public static bool Until(Func<bool> done, int frames = 3000)
	{
		for (int frame = 0; frame < frames && !done(); frame++)
		{
			EngineHost.Frame();
			Thread.Sleep(5);
		}
		return done();
	}

	public static bool Init()
	{
		bool? result = null;
		PPLSDK.Init("diggycubes", "game-token", "1.03.00", ok => result = ok);
		Until(() => result.HasValue);
		return result == true;
	}

	// Logs in with Facebook as the FACEBOOK_USER setting names the user and friends ("ID:NAME;FRIEND_ID:FRIEND_NAME;...").
	public static bool Login(string people)
	{
		Environment.SetEnvironmentVariable("FACEBOOK_USER", people);
		bool? result = null;
		PPLSDK.Login(ok => result = ok);
		Until(() => result.HasValue);
		return result == true;
	}
}
