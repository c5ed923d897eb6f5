using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the player in this process, runs typed commands and keeps what it printed.
public class Game
{
	readonly StringWriter output = new StringWriter ();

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
		game.Run ("press Single Player", "press " + mission, "press " + (hard ? "Hard" : "Normal"), "press Start");
		foreach (string type in aircraft) game.Run ("press " + type, "press Buy");
		game.Run ("press Start", "frames 5");
		return game;
	}

	public static GameState State { get { return GameObject.FindWithTag ("GameController").GetComponent<GameState> (); } }
}
