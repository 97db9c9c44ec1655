// The start's console program: parses its options and feeds standard input to a GameSession.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		string data = "userdata";
		int w = 720, h = 1280;
		bool local = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--size") { w = int.Parse(args[++i]); h = int.Parse(args[++i]); }
			else if (args[i] == "--use-local-host") local = true;
		}
		GameSession s = new GameSession(data, w, h, local, Console.Out);
		string line;
		while (!s.Quit && (line = Console.ReadLine()) != null)
			s.Run(line);
	}
}
