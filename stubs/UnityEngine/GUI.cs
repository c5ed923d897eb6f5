// Stands in for Unity's immediate-mode GUI: nothing is drawn; each control is recorded, and a click or typed text reaches it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name = string.Empty;
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public class GUIContent
	{
		public string text, tooltip;

		public GUIContent (string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}

	// One control as the last frame drew it, its rect on the screen.
	internal class GUIControl
	{
		public string kind, text;
		public Rect rect;
		public bool enabled, on;
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static bool enabled = true, changed;
		public static string tooltip = string.Empty;
		internal static List<GUIControl> controls = new List<GUIControl> (), lastControls = new List<GUIControl> ();
		// What the host hands the GUI for this frame: a click (in GUI coordinates) and typed text.
		internal static Vector2? click;
		internal static string typed;
		static bool clickTaken, fieldClicked;
		static int textFields, focused = -1;
		static Stack<Vector2> offsets = new Stack<Vector2> ();

		internal static void BeginPass ()
		{
			controls = new List<GUIControl> ();
			tooltip = string.Empty;
			clickTaken = fieldClicked = false;
			textFields = 0;
		}

		internal static void BeginCall ()
		{
			enabled = true;
			offsets.Clear ();
		}

		internal static void EndPass ()
		{
			if (click != null && !fieldClicked) focused = -1;
			lastControls = controls;
			click = null;
			typed = null;
		}

		static Vector2 Offset { get { return offsets.Count == 0 ? Vector2.zero : offsets.Peek (); } }

		// Records the control; true when this frame's click lands on it.
		static bool Record (string kind, Rect r, string text, bool clickable, bool on)
		{
			Vector2 o = Offset;
			GUIControl c = new GUIControl ();
			c.kind = kind;
			c.text = text ?? string.Empty;
			c.rect = new Rect (r.x + o.x, r.y + o.y, r.width, r.height);
			c.enabled = enabled;
			c.on = on;
			controls.Add (c);
			if (!clickable || !enabled || clickTaken || click == null || !c.rect.Contains (click.Value)) return false;
			clickTaken = true;
			changed = true;
			return true;
		}

		static string Name (Texture t) { return t == null ? string.Empty : t.name; }

		public static void Label (Rect position, string text) { Record ("Label", position, text, false, false); }
		/// <summary>
		/// Each style overload here drops its style and records the same control as the plain
		/// overload; Unity draws the control with the given style.
		/// </summary>
		public static void Label (Rect position, string text, GUIStyle style) { Label (position, text); }
		public static void Label (Rect position, Texture image) { Record ("Label", position, Name (image), false, false); }
		public static void Label (Rect position, Texture image, GUIStyle style) { Label (position, image); }
		public static void Box (Rect position, string text) { Record ("Box", position, text, false, false); }
		public static void Box (Rect position, string text, GUIStyle style) { Box (position, text); }
		public static void Box (Rect position, Texture image) { Record ("Box", position, Name (image), false, false); }

		public static bool Button (Rect position, string text) { return Record ("Button", position, text, true, false); }
		public static bool Button (Rect position, string text, GUIStyle style) { return Button (position, text); }

		public static bool Button (Rect position, GUIContent content)
		{
			Vector2 mouse = new Vector2 (Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			Vector2 o = Offset;
			if (content.tooltip != null && new Rect (position.x + o.x, position.y + o.y, position.width, position.height).Contains (mouse)) tooltip = content.tooltip;
			return Button (position, content.text);
		}

		public static bool Toggle (Rect position, bool value, string text)
		{
			return Record ("Toggle", position, text, true, value) ? !value : value;
		}

		public static int SelectionGrid (Rect position, int selected, string[] texts, int xCount, GUIStyle style)
		{
			int rows = (texts.Length + xCount - 1) / xCount;
			float w = position.width / xCount, h = rows == 0 ? 0 : position.height / rows;
			for (int i = 0; i < texts.Length; i++)
				if (Record ("SelectionGrid", new Rect (position.x + i % xCount * w, position.y + i / xCount * h, w, h), texts[i], true, i == selected)) selected = i;
			return selected;
		}

		public static string TextField (Rect position, string text) { return TextField (position, text, int.MaxValue); }

		// A click focuses the field; typed text goes to the focused one, cut to its maximum length.
		public static string TextField (Rect position, string text, int maxLength)
		{
			int index = textFields++;
			if (index == focused && typed != null) {
				text = typed.Length > maxLength ? typed.Substring (0, maxLength) : typed;
				typed = null;
				changed = true;
			}
			if (Record ("TextField", position, text, true, index == focused)) {
				focused = index;
				fieldClicked = true;
			}
			return text;
		}

		/// <summary>
		/// A group here only shifts the controls inside it. Unity also clips them to the group's
		/// rect, so a click outside the group can still reach a control here that Unity would hide.
		/// </summary>
		public static void BeginGroup (Rect position)
		{
			Vector2 o = Offset;
			offsets.Push (new Vector2 (o.x + position.x, o.y + position.y));
		}

		public static void EndGroup () { offsets.Pop (); }

		/// <summary>
		/// The scroll position comes back unchanged and viewRect is ignored, so nothing here ever
		/// scrolls; Unity returns the position after the user's scrolling.
		/// </summary>
		public static Vector2 BeginScrollView (Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Vector2 o = Offset;
			offsets.Push (new Vector2 (o.x + position.x - scrollPosition.x, o.y + position.y - scrollPosition.y));
			return scrollPosition;
		}

		public static void EndScrollView () { offsets.Pop (); }
	}
}
