// The example: boots the app as the device would, optionally loads SCENE as the editor would, then
// reads one command a line from standard input and prints the log.
//   dotnet run --project example -- [SCENE] [--data DIR] [--screen WxH] < commands.txt
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string scene = null, data = null;
		for (int i = 0; i < args.Length; i++)
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--screen" && i + 1 < args.Length)
			{
				string[] size = args[++i].Split('x');
				EngineHost.ScreenWidth = int.Parse(size[0]);
				EngineHost.ScreenHeight = int.Parse(size[1]);
			}
			else scene = args[i];
		Driver.Start(data ?? Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N").Substring(0, 8)), scene);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			EngineHost.Log("> " + line);
			Driver.Run(line);
		}
		EngineHost.Quit();
	}
}
