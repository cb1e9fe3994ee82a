// Part of a plain stand-in for the Unity engine, for running the game's scripts without Unity.
// Time, input, screen, application, debug output and resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Time moves forward only through Advance. Input holds only the state pushed into it, and
	/// button presses and releases are found by comparing against the previous state that EndFrame
	/// copies.
	/// </summary>
	public static class Time
	{
		private static float sTimeScale = 1;

		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime { get; set; }

		public static float timeScale
		{
			get { return sTimeScale; }
			set { sTimeScale = Math.Max(0, value); }
		}

		internal static void Advance(float real)
		{
			realtimeSinceStartup += real;
			deltaTime = real * sTimeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			sTimeScale = 1;
			deltaTime = time = realtimeSinceStartup = 0;
			fixedDeltaTime = 0.02f;
		}
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase { get { return TouchPhase.Ended; } }
		public Vector2 position { get { return Vector2.zero; } }
		public float deltaTime { get { return 0; } }
	}

	// Input is set from outside (the program playing the part of the Unity player) before each frame.
	public static class Input
	{
		private static bool[] sButtons = new bool[3];
		private static bool[] sLastButtons = new bool[3];
		private static HashSet<KeyCode> sKeys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		/// <summary>
		/// Always 0 and an empty array, unlike Unity, which reports the current touches.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		public static void SetMouseButton(int button, bool down) { sButtons[button] = down; }
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				sKeys.Add(key);
			}
			else
			{
				sKeys.Remove(key);
			}
		}

		public static bool GetMouseButton(int button) { return sButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return sButtons[button] && !sLastButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !sButtons[button] && sLastButtons[button]; }
		public static bool GetKey(KeyCode key) { return sKeys.Contains(key); }

		internal static void EndFrame()
		{
			Array.Copy(sButtons, sLastButtons, sButtons.Length);
		}

		internal static void Reset()
		{
			sButtons = new bool[3];
			sLastButtons = new bool[3];
			sKeys.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720, while Unity gives the actual screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Application
	{
		public static bool isWebPlayer { get { return false; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("BEEGAME_DATA");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "BeeGame");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestLoad(levelName, op);
			return op;
		}

		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine("[log] " + message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("[warning] " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("[error] " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		/// <summary>
		/// Does nothing, while Unity pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	public static class Resources
	{
		// the Resources folder beside the program
		private static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			if (!Directory.Exists(dir))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				Object asset = null;
				if (ext == ".xml" || ext == ".txt")
				{
					asset = new TextAsset(File.ReadAllText(file));
				}
				else if (ext == ".png")
				{
					// The image file is never read, so an empty Texture2D is returned. Only .xml,
					// .txt and .png load at all, unlike Unity.
					asset = new Texture2D();
				}
				if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
				{
					asset.name = Path.GetFileName(path);
					return asset;
				}
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.mDone = true;
			return op;
		}
	}
}
