// Stands in for Unity's input, screen, time, log and application: the host sets the input for each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, A, D, E, F, P, Q, S, W, Escape, F12 }

	public enum CursorMode { Auto, ForceSoftware }

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
		internal static bool[] buttonsDown = new bool[3], buttons = new bool[3];
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode> (), keys = new HashSet<KeyCode> ();
		// The input settings' axes, set by the host.
		internal static Dictionary<string, Func<float>> axes = new Dictionary<string, Func<float>> ();

		public static bool GetMouseButtonDown (int button) { return buttonsDown[button]; }
		public static bool GetMouseButton (int button) { return buttons[button]; }
		public static bool GetKeyDown (KeyCode key) { return keysDown.Contains (key); }
		public static bool GetKey (KeyCode key) { return keys.Contains (key); }
		public static float GetAxis (string axisName) { return axes[axisName] (); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 by 720 here; Unity reports the real size of the window.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static bool showCursor = true;
	}

	public static class Cursor
	{
		internal static Texture2D texture;

		public static void SetCursor (Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Cursor.texture = texture; }
	}

	public static class Time
	{
		/// <summary>
		/// Every frame takes 0.02 seconds here; Unity measures each frame's actual time.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine ("log: " + message); }
	}

	public static class Application
	{
		public static void LoadLevel (string name) { Engine.pendingLevel = name; }

		public static void LoadLevel (int index) { Engine.pendingLevel = Engine.levels[index]; }

		public static void Quit () { Engine.Quit (); }
	}
}
