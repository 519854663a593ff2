// The host's part: Unity's player loop starting the game's first scene, and a player's hands and eyes on it.
// Commands come from the arguments, or from standard input (one a line) when there are none or "-" is given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		EngineHost.LoadScene("OpeningScene");
		EngineHost.Frame();
		int failed = 0;
		string last = "";
		foreach (string command in args.Length == 0 ? Lines() : args.SelectMany(a => a == "-" ? Lines() : new[] { a }))
		{
			if (!Run(command))
			{
				Console.WriteLine("bad command: " + command);
				failed = 1;
			}
			last = command;
		}
		if (last != "print") Print();
		return failed;
	}

	static IEnumerable<string> Lines()
	{
		for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
			if (line.Trim().Length > 0) yield return line.Trim();
	}

	static bool Run(string command)
	{
		int colon = command.IndexOf(':');
		string name = colon < 0 ? command : command.Substring(0, colon), arg = colon < 0 ? "" : command.Substring(colon + 1);
		float[] n = arg.Split(',').Select(Number).ToArray();
		int needed = name == "drag" || name == "pinch" || (name == "board" && n.Length == 4) ? 4 : name == "tap" || name == "board" ? 2 : name == "frames" || name == "seconds" || name == "seed" ? 1 : 0;
		if (n.Take(needed).Count(x => !float.IsNaN(x)) < needed) return false;
		switch (name)
		{
		case "frames":
			for (int i = (int)n[0]; i > 0; i--) EngineHost.Frame();
			return true;
		case "seconds":
			EngineHost.Run(n[0]);
			return true;
		case "seed":
			UnityEngine.Random.InitState((int)n[0]);
			return true;
		case "tap":
			Drag(new Vector2(n[0], n[1]), new Vector2(n[0], n[1]), 0);
			return true;
		case "drag":
			Drag(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]), 10);
			return true;
		case "pinch":
			Drag(new Vector2(n[0], n[1]), new Vector2(n[0], n[1]), 10, n[2], n[3]);
			return true;
		case "board":
			Vector2 from = Board((int)n[0], (int)n[1]), to = n.Length == 4 ? Board((int)n[2], (int)n[3]) : from;
			Drag(from, to, from == to ? 0 : 10);
			return true;
		case "press":
			Press(arg);
			return true;
		case "choose":
			Choose(arg.Split(',')[0], arg.Substring(arg.IndexOf(',') + 1));
			return true;
		case "print":
			Print();
			return true;
		}
		return false;
	}

	static float Number(string text)
	{
		float f;
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : float.NaN;
	}

	// One finger down at from, moved to to in steps (a frame each), lifted there; or two fingers about those points,
	// apart by apartFrom pixels, moved apart by apartTo.
	static void Drag(Vector2 from, Vector2 to, int steps, float apartFrom = 0, float apartTo = 0)
	{
		int fingers = apartFrom > 0 || apartTo > 0 ? 2 : 1;
		Touch(from, apartFrom, fingers, TouchPhase.Began);
		for (int i = 1; i <= steps; i++)
			Touch(Vector2.Lerp(from, to, (float)i / steps), apartFrom + (apartTo - apartFrom) * i / steps, fingers, TouchPhase.Moved);
		Touch(to, apartTo, fingers, TouchPhase.Ended);
	}

	static void Touch(Vector2 at, float apart, int fingers, TouchPhase phase)
	{
		for (int finger = 0; finger < fingers; finger++)
			UnityEngine.Input.SetTouch(finger, at + new Vector2(apart * (finger - 0.5f * (fingers - 1)), 0), phase);
		EngineHost.Frame();
	}

	// The screen position of the board's tile at a column and row, through the camera that the input manager reads.
	static Vector2 Board(int column, int row)
	{
		DiggyCubesGameScene game = DiggyCubesGameScene.Instance;
		GameTile<Transform> tile = game == null ? null : game.DCGameBoardProperty[column, row];
		if (tile == null || tile.UserData == null) Console.WriteLine("board: no tile " + column + "," + row);
		return tile == null || tile.UserData == null ? new Vector2(-1, -1) : (Vector2)Camera.main.WorldToScreenPoint(tile.UserData.position);
	}

	// A UI Button calls its onClick, a UI Toggle switches; otherwise the object gets NGUI's OnClick (a UIButton calls what is wired to it).
	static void Press(string objectName)
	{
		GameObject go = GameObject.Find(objectName);
		if (go == null) Console.WriteLine("press: no active object " + objectName);
		else if (go.GetComponent<Button>() != null) go.GetComponent<Button>().OnSubmit(null);
		else if (go.GetComponent<Toggle>() != null) go.GetComponent<Toggle>().OnSubmit(null);
		else go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineHost.Frame();
	}

	static void Choose(string objectName, string item)
	{
		GameObject go = GameObject.Find(objectName);
		UIPopupList popup = go == null ? null : go.GetComponent<UIPopupList>();
		if (popup == null || !popup.items.Contains(item)) Console.WriteLine("choose: no active list " + objectName + " with " + item);
		else popup.value = item;
		EngineHost.Frame();
	}

	// The screen: the active objects as a tree, with the texts they show, but no NGUI panel switched off.
	static void Print()
	{
		Console.WriteLine("== " + SceneManager.GetActiveScene().name + ", frame " + Time.frameCount + ", "
			+ Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s");
		foreach (GameObject root in EngineHost.RootObjects()) Print(root.transform, "");
		DiggyCubesGameScene game = DiggyCubesGameScene.Instance;
		for (int row = 0; game != null && game.DiggyGameFlow.CurrentState != null && row < game.BoardHeight; row++)
			Console.WriteLine("board " + row + ": " + string.Concat(Enumerable.Range(0, game.BoardWidth).Select(column => Cube(game, column, row))));
	}

	// A cube as its name's initial, lower case when it is a bomb; '.' for none, '#' for no tile.
	static char Cube(DiggyCubesGameScene game, int column, int row)
	{
		GameTile<Transform> tile = game.DCGameBoardProperty[column, row];
		if (tile == null || tile.UserData == null || !tile.UserData.GetComponent<Tile>().IsNormal) return '#';
		DCCube cube = GameScene.GetCubeFromGameTile(tile) as DCCube;
		return cube == null ? '.' : cube.CubeStatusProperty == CubeStatus.Normal ? cube.name[0] : char.ToLower(cube.name[0]);
	}

	static void Print(Transform t, string indent)
	{
		if (!Visible(t) || (indent.Length > 0 && !Shows(t))) return;
		IEnumerable<string> shown = t.GetComponents<UILabel>().Select(l => l.text)
			.Concat(t.GetComponents<Text>().Select(l => l.text))
			.Select(s => " \"" + s.Replace("\n", "\\n") + "\"")
			.Concat(t.GetComponents<UIPopupList>().Select(p => " [" + p.value + " of " + string.Join("|", p.items) + "]"))
			.Concat(t.GetComponents<Toggle>().Select(g => g.isOn ? " (toggle on)" : " (toggle off)"))
			.Concat(t.GetComponents<Camera>().Select(c => " (size " + c.orthographicSize.ToString("0.##", CultureInfo.InvariantCulture) + ")"));
		bool button = t.GetComponent<Button>() != null || t.GetComponent<UIButton>() != null;
		Console.WriteLine(indent + t.name + string.Concat(shown) + (button ? " (button)" : ""));
		foreach (Transform child in t) Print(child, indent + "  ");
	}

	// Whether the object or one below it shows a text, a list, a button or a toggle.
	static bool Shows(Transform t)
	{
		return Visible(t) && (t.GetComponent<UILabel>() != null || t.GetComponent<Text>() != null || t.GetComponent<UIPopupList>() != null
			|| t.GetComponent<Button>() != null || t.GetComponent<UIButton>() != null || t.GetComponent<Toggle>() != null || t.Cast<Transform>().Any(Shows));
	}

	static bool Visible(Transform t)
	{
		UIPanel panel = t.GetComponent<UIPanel>();
		return t.gameObject.activeInHierarchy && (panel == null || panel.enabled);
	}
}
