// The start: plays the part of the Unity player. It builds the boot scene, then runs frames from typed commands
// (from standard input, or from the file named on the command line) and prints what a frame shows as text.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace BeeGameStart
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// A script file is read line by line, just as typed input is.
			TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
			Boot();
			string line;
			while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
			{
				if (!Run(line, Console.Out))
				{
					break;
				}
			}
			return 0;
		}

		// Registers the scene builders and loads the boot scene.
		public static void Boot()
		{
			// The scripts' own number formatting follows en-US on every machine. Commands
			// themselves parse with the invariant culture.
			CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
			CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture;
			Scenes.Register();
			Engine.LoadScene("PreLoading");
		}

		// Runs one command; false when the program is to end.
		public static bool Run(string line, TextWriter output)
		{
			// Everything after '#' is a comment, so a line holding only a comment does nothing.
			int hash = line.IndexOf('#');
			if (hash >= 0)
			{
				line = line.Substring(0, hash);
			}
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return true;
			}
			// If a frame has already run, the game state has changed, so a later error is rethrown
			// rather than reported as a bad command.
			int frame = Engine.FrameCount;
			try
			{
				switch (words[0])
				{
					case "wait":
						// Seconds are turned into whole frames. With a frame time of 0.02, "wait
						// 1" runs 50 frames.
						Frames((int)Math.Round(Number(words, 1) / Engine.FrameTime));
						break;
					case "frames":
						// The cast truncates: "frames 2.9" runs 2 frames.
						Frames((int)Number(words, 1));
						break;
					case "move":
						Move(Number(words, 1), Number(words, 2));
						break;
					case "click":
					case "rclick":
						Click(words[0] == "click" ? 0 : 1, Number(words, 1), Number(words, 2));
						break;
					case "key":
						// Key names match KeyCode without regard to case. The key is held for 1
						// frame unless a count is given.
						Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), words.Length > 2 ? (int)Number(words, 2) : 1);
						break;
					case "screen":
						output.Write(Screen());
						break;
					case "quit":
						return false;
					default:
						output.WriteLine("unknown command: " + words[0] + " (wait S, frames N, move X Y, click X Y, rclick X Y, key NAME [N], screen, quit)");
						break;
				}
			}
			catch (Exception e)
			{
				if ((e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) && Engine.FrameCount == frame)
				{
					output.WriteLine("bad command: " + line.Trim());
				}
				else
				{
					throw;
				}
			}
			// A command can request the quit itself, for example through a script that it runs.
			return !Engine.QuitRequested;
		}

		private static float Number(string[] words, int index)
		{
			return float.Parse(words[index], CultureInfo.InvariantCulture);
		}

		// the scene in which the last frame ran (a scene loads at the end of a frame)
		private static string sFrameScene;

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !Engine.QuitRequested; i++)
			{
				// Taken before the frame because a scene load at the end of the frame changes
				// SceneName.
				sFrameScene = Engine.SceneName;
				Engine.Frame();
			}
		}

		// X right, Y down from the top left, as GUI rects are
		public static void Move(float x, float y)
		{
			// Input.mousePosition counts Y up from the bottom, so the typed Y is flipped.
			Input.mousePosition = new Vector3(x, UnityEngine.Screen.height - y, 0);
		}

		public static void Click(int button, float x, float y)
		{
			Move(x, y);
			Input.SetMouseButton(button, true);
			// Pressed for one frame and released on the next, so the scripts see the button down
			// and then up.
			Frames(1);
			Input.SetMouseButton(button, false);
			Frames(1);
		}

		public static void Key(KeyCode key, int frames)
		{
			Input.SetKey(key, true);
			Frames(frames);
			Input.SetKey(key, false);
		}

		// What the last frame showed: a header, then the IMGUI calls, the visible MH GUI widgets and the clickable
		// objects on screen.
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "frame {0} time {1:0.00} scene {2} timescale {3:0.##}",
				Engine.FrameCount, Time.time, Engine.FrameCount == 0 ? Engine.SceneName : sFrameScene, Time.timeScale));
			foreach (GuiRecord rec in GUI.LastFrame)
			{
				sb.AppendLine("gui " + rec.Kind + " " + Quote(rec.Text) + " " + (rec.Style == string.Empty ? "-" : rec.Style) + " " + RectText(rec.Rect));
			}
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.active)
				{
					continue;
				}
				MHButton button = go.GetComponent<MHButton>();
				MHLabel label = go.GetComponent<MHLabel>();
				if (button != null && button.enabled && go.guiTexture != null)
				{
					string text = button.Label != null ? button.Label.guiText.text : string.Empty;
					sb.AppendLine("widget " + go.name + " " + Quote(text) + " " + RectText(TopLeft(go.guiTexture.GetScreenRect())));
				}
				else if (label != null && go.guiText != null && (go.transform.parent == null || go.transform.parent.GetComponent<MHButton>() == null))
				{
					sb.AppendLine("widget " + go.name + " " + Quote(go.guiText.text) + " " + RectText(TopLeft(go.guiText.GetScreenRect())));
				}
			}
			Camera cam = Camera.main;
			if (cam != null)
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					Collider col = go.collider;
					// An object whose renderer is off is hidden, even though its collider is on.
					if (!go.active || col == null || !col.enabled || (go.renderer != null && !go.renderer.enabled))
					{
						continue;
					}
					Vector3 p = cam.WorldToScreenPoint(go.transform.position);
					// z > 0 keeps only points in front of the camera.
					if (p.z > 0 && p.x >= 0 && p.x < UnityEngine.Screen.width && p.y >= 0 && p.y < UnityEngine.Screen.height)
					{
						sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "object {0} {1} {2:0},{3:0}",
							go.name.Replace(' ', '_'), go.tag, p.x, UnityEngine.Screen.height - p.y));
					}
				}
			}
			return sb.ToString();
		}

		private static Rect TopLeft(Rect r)
		{
			// Turns a rect measured from the bottom left into one measured from the top left. On a
			// 720-high screen, y 100 with height 50 becomes y 570.
			return new Rect(r.x, UnityEngine.Screen.height - r.y - r.height, r.width, r.height);
		}

		private static string RectText(Rect r)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:0},{1:0},{2:0},{3:0}", r.x, r.y, r.width, r.height);
		}

		private static string Quote(string text)
		{
			// Backslashes are escaped first so the escapes added afterwards are not doubled.
			return "\"" + (text ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
		}
	}
}
