// Starts the game at scene 0 (the splash) or at the scene given, and plays the commands typed on
// standard input until quit, the end of input or Application.Quit.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Host host = new Host(args.Length > 0 ? int.Parse(args[0]) : 0);
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!host.Run(line)) break;
		return 0;
	}
}
