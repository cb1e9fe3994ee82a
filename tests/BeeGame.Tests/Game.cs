// Test helpers: a fresh game through the start, driven by the start's own commands.
using System;
using System.IO;
using System.Text.RegularExpressions;
using BeeGameStart;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BeeGame.Tests
{
	/// <summary>
	/// Each test builds one Game in a using block; the engine and the click flags are static, so
	/// two games must never be alive at once.
	/// </summary>
	public class Game : IDisposable
	{
		public readonly string DataFolder;

		// boots the game as the start does, with saves in a fresh folder
		public Game()
		{
			// A new folder per game keeps saves from one test out of the next.
			DataFolder = Path.Combine(Path.GetTempPath(), "beegame-test-" + Guid.NewGuid().ToString("N"));
			// Set before Program.Boot so the boot already sees the test folder.
			Environment.SetEnvironmentVariable("BEEGAME_DATA", DataFolder);
			// Reset before boot, so state left by an earlier game in this process cannot carry
			// over.
			Engine.Reset();
			InGame.ResumeClicked = false;
			InGame.DemoClicked = false;
			Program.Boot();
		}

		// a Free Play game in its first spring, the season dialog closed and the hive risen out of the ground
		public static Game FreePlay()
		{
			Game game = new Game();
			game.Run("frames 2");
			game.Click("gui button \"Free Play!\"");
			game.Run("frames 4");
			game.Click("widget SpringClose");
			game.Run("wait 2");
			return game;
		}

		public static Hive PlayerHive()
		{
			return World.GetInstance().GetPlayerHives()[0];
		}

		// the text of a widget on screen
		public string Widget(string name)
		{
			// The name is put into the pattern as it stands.
			Match m = Regex.Match(Screen(), "widget " + name + " \"([^\"]*)\"");
			Assert.True(m.Success, name + " not shown");
			return m.Groups[1].Value;
		}

		// runs the commands, one a line, and returns what they printed
		public string Run(string commands)
		{
			StringWriter output = new StringWriter();
			foreach (string line in commands.Split('\n'))
			{
				Program.Run(line, output);
			}
			return output.ToString();
		}

		public string Screen() { return Program.Screen(); }

		// the screen point of a line of the screen printout that starts with the prefix: a widget's centre or an
		// object's point
		public Vector2 Find(string prefix)
		{
			foreach (string line in Screen().Split('\n'))
			{
				if (line.StartsWith(prefix))
				{
					string[] parts = line.Trim().Split(' ');
					string[] n = parts[parts.Length - 1].Split(',');
					// Four numbers are a rectangle x,y,w,h and give its centre: 10,20,100,40 gives
					// (60,40). Two numbers are already a point.
					if (n.Length == 4)
					{
						return new Vector2(float.Parse(n[0]) + float.Parse(n[2]) / 2, float.Parse(n[1]) + float.Parse(n[3]) / 2);
					}
					return new Vector2(float.Parse(n[0]), float.Parse(n[1]));
				}
			}
			// The exception carries the whole printout so a failed lookup shows what was on
			// screen.
			throw new Exception("not on screen: " + prefix + "\n" + Screen());
		}

		public void Click(string prefix)
		{
			Vector2 p = Find(prefix);
			Program.Click(0, p.x, p.y);
		}

		public void Dispose()
		{
			// The engine is reset first, then the variable is cleared, and only then is the folder
			// deleted.
			Engine.Reset();
			Environment.SetEnvironmentVariable("BEEGAME_DATA", null);
			if (Directory.Exists(DataFolder))
			{
				Directory.Delete(DataFolder, true);
			}
		}
	}
}
