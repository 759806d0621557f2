using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Fresh engine, own PlayerPrefs file and captured output for each test.
public abstract class Harness : IDisposable {
	protected readonly StringWriter output = new StringWriter ();
	readonly TextWriter console = Console.Out;
	protected readonly string prefsFile = Path.Combine (Path.GetTempPath (), "prefs-" + Guid.NewGuid () + ".txt");

	protected Harness () {
		Environment.SetEnvironmentVariable ("PLAYERPREFS_FILE", prefsFile);
		Engine.Reset ();
		UnityEngine.Random.InitState (7);
		Console.SetOut (output);
	}

	// Launches the example host and runs the player's commands.
	protected string Play (params string[] commands) {
		if (Engine.FrameCount == 0)
			Runner.Start ();
		foreach (string c in commands)
			Runner.Execute (c);
		return output.ToString ();
	}

	public void Dispose () {
		Console.SetOut (console);
		Engine.Reset ();
		File.Delete (prefsFile);
	}
}
