/*
 * Drives the game from the console. After a one-second warm-up run, each input line is cut into at
 * most four words and sent to one Engine call. Every input command is followed by one Engine.Step.
 * Bad or missing words print the usage text or the exception's message, and the loop goes on until
 * "quit" or the end of input.
 */
using System;
using System.Globalization;
using UnityEngine;

// The host's part: starts the game on the stand-in engine and reads one command a line from standard input.
public static class Program
{
	const string Usage = "commands: click <path>, send <path> <method> [argument], tap, key <KeyCode>, wait <seconds>, screen, quit";

	public static void Main()
	{
		Engine.Start(typeof(GameInstaller).Assembly);
		Engine.Run(1f);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// The limit of four keeps any spaces in send's last argument, so "send A/B Show hello
			// world" gives "hello world" as words[3]. Dropping empty entries stops doubled spaces
			// from making empty words.
			string[] words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			try
			{
				switch (words[0])
				{
					case "click":
						Console.WriteLine(Engine.Click(words[1]) ? "clicked " + words[1] : "no active button at " + words[1]);
						Engine.Step();
						break;
					case "send":
						Engine.Send(words[1], words[2], words.Length > 3 ? words[3] : null);
						Engine.Step();
						break;
					case "tap":
						Engine.MouseDown();
						// The tap is a press and a release with a step after each, so the engine
						// runs a step between them.
						Engine.Step();
						Engine.MouseUp();
						Engine.Step();
						break;
					case "key":
						// Enum.Parse throws on an unknown key name, and the general handler below
						// prints that message.
						Engine.Key(Enum.Parse<KeyCode>(words[1]));
						Engine.Step();
						break;
					case "wait":
						// The invariant culture makes "0.5" parse the same on every locale.
						Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
						break;
					case "screen":
						Console.WriteLine(Engine.Screen());
						break;
					case "quit":
						return;
					default:
						Console.WriteLine(Usage);
						break;
				}
			}
			catch (IndexOutOfRangeException)
			{
				// A command given too few words, such as a bare "click", fails on words[1] and
				// lands here.
				Console.WriteLine(Usage);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}
	}
}
