// Part of a plain stand-in for the Unity engine, for running the game's scripts without Unity.
// Immediate-mode GUI: nothing is drawn; each call is recorded (kind, text, style, rect in screen points) for the
// screen printout, buttons are hit-tested against the pointer, sliders follow it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyle() { name = string.Empty; }

		public string name { get; set; }

		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
	}

	public class GUISkin : Object
	{
		private Dictionary<string, GUIStyle> mStyles = new Dictionary<string, GUIStyle>();

		// a style is made on first use of its name
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style;
			if (!mStyles.TryGetValue(styleName, out style))
			{
				style = new GUIStyle();
				style.name = styleName;
				mStyles[styleName] = style;
			}
			return style;
		}
	}

	public class GUIContent
	{
		public GUIContent() { text = string.Empty; tooltip = string.Empty; }

		public string text { get; set; }
		public Texture image { get; set; }
		public string tooltip { get; set; }
	}

	// One IMGUI call of a frame, for the screen printout.
	public class GuiRecord
	{
		public string Kind;
		public string Text;
		public string Style;
		public Rect Rect;
	}

	public static class GUI
	{
		private static GUISkin sDefaultSkin = new GUISkin();
		private static GUISkin sSkin;
		private static List<GuiRecord> sFrame = new List<GuiRecord>();
		private static List<GuiRecord> sLastFrame = new List<GuiRecord>();
		private static List<Vector2> sScroll = new List<Vector2>();
		private static bool sClickUsed;
		private static string sTooltip = string.Empty;

		public static GUISkin skin
		{
			get { return sSkin ?? sDefaultSkin; }
			set { sSkin = value; }
		}

		public static Matrix4x4 matrix { get; set; }

		public static string tooltip { get { return sTooltip; } }

		// the calls of the last frame that ran OnGUI
		public static List<GuiRecord> LastFrame { get { return sLastFrame; } }

		internal static void Reset()
		{
			sFrame = new List<GuiRecord>();
			sLastFrame = new List<GuiRecord>();
			sSkin = null;
			sScroll.Clear();
		}

		internal static void BeginFrame()
		{
			sFrame = new List<GuiRecord>();
			sClickUsed = false;
		}

		internal static void EndFrame()
		{
			sLastFrame = sFrame;
		}

		// Each OnGUI starts with the default skin, no matrix and no tooltip, as in Unity.
		internal static void BeginBehaviour()
		{
			sSkin = null;
			matrix = Matrix4x4.identity;
			sScroll.Clear();
			sTooltip = string.Empty;
		}

		private static Rect ToScreen(Rect r)
		{
			foreach (Vector2 offset in sScroll)
			{
				r.x += offset.x;
				r.y += offset.y;
			}
			Vector3 a = matrix.MultiplyPoint(new Vector3(r.x, r.y, 0));
			Vector3 b = matrix.MultiplyPoint(new Vector3(r.x + r.width, r.y + r.height, 0));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		private static Vector2 Pointer
		{
			get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); }
		}

		private static Rect Record(string kind, Rect position, string text, GUIStyle style)
		{
			GuiRecord rec = new GuiRecord();
			rec.Kind = kind;
			rec.Text = text ?? string.Empty;
			rec.Style = style == null ? string.Empty : style.name;
			rec.Rect = ToScreen(position);
			sFrame.Add(rec);
			return rec.Rect;
		}

		public static void Box(Rect position, string text, GUIStyle style) { Record("box", position, text, style); }

		public static void Box(Rect position, Texture image, GUIStyle style)
		{
			Record("box", position, image == null ? string.Empty : image.name, style);
		}

		public static void Label(Rect position, string text) { Record("label", position, text, skin.GetStyle("label")); }

		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, text, style); }

		// true in the frame in which the left button is released with the pointer inside
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Clicked(Record("button", position, text, style));
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Rect screen = Record("button", position, content.text, style);
			if (screen.Contains(Pointer) && !string.IsNullOrEmpty(content.tooltip))
			{
				sTooltip = content.tooltip;
			}
			return Clicked(screen);
		}

		private static bool Clicked(Rect screen)
		{
			if (!sClickUsed && Input.GetMouseButtonUp(0) && screen.Contains(Pointer))
			{
				sClickUsed = true;
				return true;
			}
			return false;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Rect screen = ToScreen(position);
			if (Input.GetMouseButton(0) && screen.Contains(Pointer) && screen.width > 0)
			{
				value = leftValue + (Pointer.x - screen.x) / screen.width * (rightValue - leftValue);
			}
			Record("slider", position, value.ToString("0.00"), skin.GetStyle("horizontalslider"));
			return value;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			sScroll.Add(new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			if (sScroll.Count > 0)
			{
				sScroll.RemoveAt(sScroll.Count - 1);
			}
		}
	}
}
