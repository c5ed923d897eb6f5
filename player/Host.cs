// Stands in for the Unity player: the input settings, the frame loop, and the typed commands that play the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Commands change input only between frames. drag and scroll fill mouseDelta and wheel, which the
/// axis delegates set in Start read at each call. Frame clears them along with the buttons and
/// keys, so each command's input lasts exactly one frame.
/// </summary>
public static class Host
{
	/// <summary>
	/// Only drag sets this, with y already flipped to point up. The Mouse X and Mouse Y axes give a
	/// tenth of it, so "drag 50 -20" makes Mouse X 5 and Mouse Y 2 for one frame.
	/// </summary>
	static Vector2 mouseDelta;
	static float wheel;
	static Stopwatch clock = Stopwatch.StartNew ();

	// What Windows gives the game: a profile folder with Saved Games in it.
	static void Profile ()
	{
		// A value that is already set is kept. Otherwise the home folder with a trailing separator
		// is used, so the expansion below has a folder to point into.
		if (Environment.GetEnvironmentVariable ("USERPROFILE") == null)
			Environment.SetEnvironmentVariable ("USERPROFILE", Environment.GetFolderPath (Environment.SpecialFolder.UserProfile) + System.IO.Path.DirectorySeparatorChar);
		Directory.CreateDirectory (Environment.ExpandEnvironmentVariables ("%USERPROFILE%\\Saved Games"));
	}

	static float Keys (KeyCode negative, KeyCode positive)
	{
		return (Input.GetKey (positive) ? 1 : 0) - (Input.GetKey (negative) ? 1 : 0);
	}

	// Starts the player afresh at the level: every object of an earlier start goes.
	public static void Start (string level)
	{
		Profile ();
		Prefabs.Make ();
		Input.axes["ScrollHorizontal"] = delegate { return Keys (KeyCode.A, KeyCode.D); };
		Input.axes["ScrollVertical"] = delegate { return Keys (KeyCode.S, KeyCode.W); };
		Input.axes["Mouse X"] = delegate { return mouseDelta.x * 0.1f; };
		Input.axes["Mouse Y"] = delegate { return mouseDelta.y * 0.1f; };
		Input.axes["Mouse ScrollWheel"] = delegate { return wheel; };
		Engine.levels = new List<string> (Levels.buildSettings);
		Engine.buildLevel = Levels.Build;
		// A run before this one quits first.
		if (Engine.objects.Count > 0) Engine.Quit ();
		Network.Disconnect ();
		// ToArray is needed because DestroyNow removes each object from Engine.objects while this
		// loop walks them.
		foreach (GameObject go in Engine.objects.ToArray ()) Engine.DestroyNow (go);
		Engine.coroutines.Clear ();
		Engine.destroyQueue.Clear ();
		// Quit above leaves the flag set, and a set flag would stop frames, key and until at once.
		Engine.quit = false;
		Input.mousePosition = new Vector3 (Screen.width / 2, Screen.height / 2, 0);
		// LoadNow takes the level from pendingLevel and builds it. The Frame after it runs Start
		// and the first OnGUI, so a command given right after Start already finds the level's
		// controls.
		Engine.pendingLevel = level;
		Engine.LoadNow ();
		Frame ();
	}

	public static bool quit { get { return Engine.quit; } }

	// One frame with this input; the buttons and keys are let go after it.
	static void Frame ()
	{
		// Connected, a frame takes 5 ms at least, so that "until" waits a while for the other player.
		while ((Network.isServer || Network.isClient) && clock.ElapsedMilliseconds < 5) Thread.Sleep (1);
		clock.Restart ();
		Engine.Frame ();
		// Only the first three entries, the mouse buttons, are cleared. Clearing them after the
		// frame is what makes a click or key press last exactly one frame.
		Array.Clear (Input.buttonsDown, 0, 3);
		Array.Clear (Input.buttons, 0, 3);
		Input.keysDown.Clear ();
		Input.keys.Clear ();
		mouseDelta = Vector2.zero;
		wheel = 0;
	}

	static void Click (int button, float x, float y)
	{
		// GUI y counts down from the top and Input y counts up from the bottom. With a 600-pixel
		// screen, y 100 becomes 500.
		Input.mousePosition = new Vector3 (x, Screen.height - y, 0);
		Input.buttonsDown[button] = Input.buttons[button] = true;
		if (button == 0) GUI.click = new Vector2 (x, y);
		Frame ();
	}

	// Where the main camera sees a world point, in GUI coordinates (y down); false behind the camera.
	public static bool ScreenPoint (Vector3 world, out float x, out float y)
	{
		x = y = 0;
		Camera camera = Camera.main;
		if (camera == null) return false;
		Vector3 v = Quaternion.Inverse (camera.transform.rotation) * (world - camera.transform.position);
		if (v.z <= 0) return false;
		float tan = (float)Math.Tan (Camera.fieldOfView / 2 * Mathf.Deg2Rad);
		// The perspective divide maps the edges of the view to -1 and 1, then to pixels. A point
		// straight ahead lands in the middle. With the 60° view, a point at depth 10 and height
		// 5.77 (10 × tan 30°) gives y 0, the top edge.
		x = (v.x / (v.z * tan * Screen.width / Screen.height) + 1) / 2 * Screen.width;
		y = Screen.height - (v.y / (v.z * tan) + 1) / 2 * Screen.height;
		return true;
	}

	/// <summary>
	/// Looks through the controls of the last GUI pass for the first enabled one whose text matches
	/// exactly. A disabled control counts as absent, so press reports it missing and until keeps
	/// waiting.
	/// </summary>
	static GUIControl Control (string text)
	{
		foreach (GUIControl c in GUI.lastControls)
			if (c.enabled && c.text == text) return c;
		return null;
	}

	static string Number (float f) { return f.ToString ("0.##", CultureInfo.InvariantCulture); }

	static string Path (Transform t) { return t.parent == null ? t.name : Path (t.parent) + "/" + t.name; }

	static string Tag (Transform t)
	{
		for (; t != null; t = t.parent)
			if (t.gameObject.tag != "Untagged") return t.gameObject.tag;
		return "Untagged";
	}

	static GameObject Named (string name)
	{
		GameObject found = GameObject.Find (name);
		if (found != null) return found;
		// When Find gives null, the first object in Engine.objects order whose name begins with
		// the text is used, so "Fighter Blue" also finds "Fighter Blue(Clone)".
		foreach (GameObject go in Engine.objects)
			if (go.name.StartsWith (name)) return go;
		return null;
	}

	static float Float (string word) { return float.Parse (word, CultureInfo.InvariantCulture); }

	static int Count (string[] words, int index, int otherwise)
	{
		return words.Length > index ? int.Parse (words[index]) : otherwise;
	}

	// Runs one typed command; what it shows goes to standard output.
	public static void Run (string line)
	{
		string[] words = line.Trim ().Split (new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		// This is everything after the command word, with its inner spaces kept: "press Start
		// Game" gives "Start Game".
		string rest = line.Trim ().Substring (words[0].Length).Trim ();
		float x, y;
		switch (words[0]) {
		case "frames":
			for (int i = Count (words, 1, 1); i > 0 && !quit; i--) Frame ();
			break;
		case "press":
			GUIControl control = Control (rest);
			if (control == null) Console.WriteLine ("press: no enabled control shows \"" + rest + "\"");
			else Click (0, control.rect.x + control.rect.width / 2, control.rect.y + control.rect.height / 2);
			break;
		case "click":
		case "rclick":
			Click (words[0] == "click" ? 0 : 1, Float (words[1]), Float (words[2]));
			break;
		case "clickon":
		case "rclickon":
			GameObject target = Named (rest);
			if (target == null || !ScreenPoint (target.transform.position, out x, out y)) Console.WriteLine (words[0] + ": the camera does not see " + rest);
			else Click (words[0] == "clickon" ? 0 : 1, x, y);
			break;
		case "clickat":
			if (ScreenPoint (new Vector3 (Float (words[1]), 0, Float (words[2])), out x, out y)) Click (0, x, y);
			else Console.WriteLine ("clickat: the camera does not see that point");
			break;
		case "hover":
			Input.mousePosition = new Vector3 (Float (words[1]), Screen.height - Float (words[2]), 0);
			Frame ();
			break;
		case "drag":
			mouseDelta = new Vector2 (Float (words[1]), -Float (words[2]));
			Input.mousePosition = Input.mousePosition + (Vector3)mouseDelta;
			Input.buttons[1] = true;
			Frame ();
			break;
		case "type":
			GUI.typed = rest;
			Frame ();
			break;
		case "key":
			KeyCode key = (KeyCode)Enum.Parse (typeof (KeyCode), words[1]);
			// The key is held for the given number of frames but counts as just pressed only on
			// the first. "key W 10" gives one key-down and ten held frames.
			for (int i = 0; i < Count (words, 2, 1) && !quit; i++) {
				Input.keys.Add (key);
				if (i == 0) Input.keysDown.Add (key);
				Frame ();
			}
			break;
		case "scroll":
			wheel = Float (words[1]);
			Frame ();
			break;
		case "until":
			int limit;
			string text = rest;
			int last = rest.LastIndexOf (' ');
			// A trailing number is the frame limit. "until Next Turn 200" waits up to 200 frames
			// for "Next Turn", and "until OK" waits up to 3000. Text that itself ends in a number,
			// such as "Level 2", is split the same way.
			if (last > 0 && int.TryParse (rest.Substring (last + 1), out limit)) text = rest.Substring (0, last);
			else limit = 3000;
			// At least one frame runs first, so that the last command's frame is not taken for an answer.
			for (int i = 0; i == 0 || Control (text) == null; i++) {
				if (i == limit || quit) {
					Console.WriteLine ("until: timed out");
					break;
				}
				Frame ();
			}
			break;
		case "gui":
			foreach (GUIControl c in GUI.lastControls)
				Console.WriteLine (c.kind + " \"" + c.text.Replace ("\n", "\\n") + "\" (" + Number (c.rect.x) + "," + Number (c.rect.y) + "," + Number (c.rect.width) + "," + Number (c.rect.height) + ")" + (c.on ? " on" : "") + (c.enabled ? "" : " disabled"));
			break;
		case "world":
			foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer> ()) {
				Vector3 p = r.transform.position;
				Console.WriteLine (Path (r.transform) + " [" + Tag (r.transform) + "] (" + Number (p.x) + ", " + Number (p.y) + ", " + Number (p.z) + ") " + (r.enabled ? "shown" : "hidden"));
			}
			break;
		case "quit":
			Engine.Quit ();
			break;
		default:
			Console.WriteLine ("unknown command: " + words[0]);
			break;
		}
	}

	public static void Main (string[] args)
	{
		Start (args.Length > 0 ? args[0] : "MainMenu");
		string line;
		while (!quit && (line = Console.ReadLine ()) != null) Run (line);
		// This is reached at the end of input as well as after quit. Engine.Quit returns at once
		// when it has already run.
		Engine.Quit ();
	}
}
