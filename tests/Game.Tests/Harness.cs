using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test is a fresh launch: an empty engine, the game's static state as a new process has it,
// its own PlayerPrefs file, repeatable random numbers and captured output.
public abstract class Harness : IDisposable {
	protected readonly StringWriter output = new StringWriter ();
	readonly TextWriter console = Console.Out;
	protected readonly string prefsFile = Path.Combine (Path.GetTempPath (), "prefs-" + Guid.NewGuid () + ".txt");
	bool launched;
	// The game's static fields as they stand before any game code runs.
	static readonly Dictionary<FieldInfo, object> initial = new Dictionary<FieldInfo, object> ();

	static Harness () {
		foreach (Type t in typeof(UiManager).Assembly.GetTypes ())
			if (!t.IsDefined (typeof(CompilerGeneratedAttribute)) && !t.ContainsGenericParameters)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly)
						initial[f] = f.GetValue (null);
	}

	protected Harness () {
		Environment.SetEnvironmentVariable ("PLAYERPREFS_FILE", prefsFile);
		Engine.Reset ();
		foreach (KeyValuePair<FieldInfo, object> f in initial)
			f.Key.SetValue (null, f.Value);
		JCBridge.isAdsRemovedVal = 0;
		GoogleMobileAdsHandler.instance.rewardBasedVideo.loaded = true;
		UnityEngine.Random.InitState (7);
		Console.SetOut (output);
	}

	// Launches the example host (first call) and runs the player's commands; returns all output so far.
	protected string Play (params string[] commands) {
		if (!launched) {
			launched = true;
			Runner.Start ();
		}
		foreach (string c in commands)
			Runner.Execute (c);
		return output.ToString ();
	}

	// What was printed after the given mark (a length of output).
	protected string Since (int mark) {
		return output.ToString ().Substring (mark);
	}

	// The output of the given commands alone.
	protected string Run (params string[] commands) {
		int mark = output.ToString ().Length;
		Play (commands);
		return Since (mark);
	}

	public void Dispose () {
		Console.SetOut (console);
		Engine.Reset ();
		File.Delete (prefsFile);
	}
}

// A second launch as a new process has it, on the first launch's PlayerPrefs file.
sealed class Relaunch : Harness {
	public string Run (string prefs, params string[] commands) {
		Environment.SetEnvironmentVariable ("PLAYERPREFS_FILE", prefs);
		return Play (commands);
	}
}
