using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	// Plays the engine's part at launch: loads the first scene, then runs frames in real time until the game quits,
	// feeding the console's keys to the game.
	public static class Program
	{
		const float FRAME = 1f / 60f;

		public static void Main()
		{
			Console.WriteLine("BrivoMex - keys go to the game (arrows, Enter, Escape, Space, letters); Escape, then Space, quits.");
			StandIn.Scene("Splash", Scenes.Splash);
			StandIn.Scene("MainMenu", Scenes.MainMenu);
			SceneManager.LoadScene("Splash");

			List<KeyCode> held = new List<KeyCode>();
			Stopwatch clock = Stopwatch.StartNew();
			double next = 0;
			while (!StandIn.quitting)
			{
				// A console key is one press: down for a frame, up the next.
				foreach (KeyCode o in held) StandIn.Key(o, false);
				held.Clear();
				while (!Console.IsInputRedirected && Console.KeyAvailable)
				{
					KeyCode o = Key(Console.ReadKey(true));
					if (o == KeyCode.None || held.Contains(o)) continue;
					StandIn.Key(o, true);
					held.Add(o);
				}

				StandIn.Frame(FRAME);
				next += FRAME;
				double wait = next - clock.Elapsed.TotalSeconds;
				if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
		}

		static KeyCode Key(ConsoleKeyInfo p)
		{
			switch (p.Key)
			{
				case ConsoleKey.LeftArrow: return KeyCode.LeftArrow;
				case ConsoleKey.RightArrow: return KeyCode.RightArrow;
				case ConsoleKey.UpArrow: return KeyCode.UpArrow;
				case ConsoleKey.DownArrow: return KeyCode.DownArrow;
				case ConsoleKey.Enter: return KeyCode.Return;
				case ConsoleKey.Escape: return KeyCode.Escape;
				case ConsoleKey.Spacebar: return KeyCode.Space;
			}
			return p.Key >= ConsoleKey.A && p.Key <= ConsoleKey.Z ? KeyCode.A + (p.Key - ConsoleKey.A) : KeyCode.None;
		}
	}
}
