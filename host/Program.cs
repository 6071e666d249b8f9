using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does Unity's part and no more. Registers and loads the scene "Game", then runs the
/// player loop on the typed commands of standard input or a file.
/// Usage: host [--save FOLDER] [--seed N] [--consent yes|no] [COMMAND-FILE]
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string save = Path.Combine(Environment.CurrentDirectory, "save");
		string script = null;
		int seed = Environment.TickCount;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--save" && i + 1 < args.Length)
			{
				save = args[++i];
			}
			else if (args[i] == "--seed" && i + 1 < args.Length)
			{
				seed = int.Parse(args[++i]);
			}
			else if (args[i] == "--consent" && i + 1 < args.Length)
			{
				Ketchapp.KetchappPromo.consentAnswer = args[++i] == "yes";
			}
			else
			{
				script = args[i];
			}
		}
		Application.persistentDataPath = Path.GetFullPath(save);
		UnityEngine.Random.InitState(seed);
		GameScene.Launch();
		Driver driver = new Driver(Console.Out);
		TextReader input = script == null ? Console.In : new StreamReader(script);
		string line;
		while ((line = input.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!driver.Run(line))
			{
				break;
			}
		}
		return 0;
	}
}
