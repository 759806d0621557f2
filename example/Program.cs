// Part of the example host: launches the game and feeds it the player's commands from standard input.
using System;

static class Program {
	static void Main () {
		Runner.Start ();
		string line;
		while ((line = Console.ReadLine ()) != null)
			Runner.Execute (line);
	}
}
