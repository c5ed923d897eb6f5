using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the player in this process, runs typed commands and keeps what it printed.
public class Game
{
	readonly StringWriter output = new StringWriter ();

	// Replays go to a profile folder of the tests' own.
	public static readonly string SavedGames = Path.Combine (Path.GetTempPath (), "airwarfare-tests", "\\Saved Games");

	static Game ()
	{
		Environment.SetEnvironmentVariable ("USERPROFILE", Path.Combine (Path.GetTempPath (), "airwarfare-tests") + "/");
	}

	public Game (string level = "MainMenu")
	{
		Console.SetOut (output);
		Utilities.coroutinesRunning = 0;
		UnityEngine.Random.generator = new System.Random (7);
		Host.Start (level);
	}

	public string Run (params string[] commands)
	{
		int start = output.GetStringBuilder ().Length;
		foreach (string command in commands) Host.Run (command);
		return output.ToString ().Substring (start);
	}

	public string Log { get { return output.ToString (); } }

	public bool Shows (string text) { return Run ("gui").Contains ("\"" + text + "\""); }

	// From the main menu to the battle of a single mission with these aircraft bought.
	public static Game Battle (string mission, bool hard, params string[] aircraft)
	{
		Game game = new Game ();
		game.Run ("press Single Player", "press " + mission);
		// Hard is ticked at first; a click on either toggle flips the pair.
		if (!hard) game.Run ("press Normal");
		game.Run ("press Start");
		foreach (string type in aircraft) game.Run ("press " + type, "press Buy");
		game.Run ("press Start", "frames 5");
		return game;
	}

	public static GameState State { get { return GameObject.FindWithTag ("GameController").GetComponent<GameState> (); } }

	public static GameObject Blue (int i) { return (GameObject)State.getBlueUnits ()[i]; }

	public static GameObject Red (int i) { return (GameObject)State.getRedUnits ()[i]; }

	public static void Place (GameObject unit, float x, float z)
	{
		unit.transform.position = new Vector3 (x, unit.transform.position.y, z);
	}

	public static int Count (string text, string part) { return text.Split (part).Length - 1; }
}

// Rolls that always come out the same, so a hit or a miss can be chosen.
public class Rolls : System.Random
{
	readonly double value;

	public Rolls (double value) { this.value = value; }

	protected override double Sample () { return value; }
}
