// Part of the example host: registers the build list, launches the game and runs the player's commands (DESIGN.md "Input").
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Runner {
	/// <summary>
	/// Loader is registered first and the game starts from build index 0. All 50 level entries use
	/// the same Scenes.Level, so Level1 to Level50 share one track.
	/// </summary>
	public static void Start () {
		SceneManager.AddToBuildList ("Loader", Scenes.Loader);
		SceneManager.AddToBuildList ("GameUI", Scenes.GameUI);
		SceneManager.AddToBuildList ("GameplayEssentials", Scenes.GameplayEssentials);
		SceneManager.AddToBuildList ("LevelProgression", Scenes.LevelProgression);
		for (int i = 1; i <= 50; i++)
			SceneManager.AddToBuildList ("Level" + i, Scenes.Level);
		SceneManager.LoadScene (0);
		Engine.Frame ();
	}

	public static void Execute (string line) {
		// A split count of 2 cuts only at the first space, so "click Start Button" gives the
		// command "click" and the argument "Start Button". A blank line leaves w[0] empty and hits
		// the first case.
		string[] w = line.Trim ().Split (' ', 2);
		string arg = w.Length > 1 ? w[1].Trim () : "";
		switch (w[0]) {
		case "":
			break;
		case "wait":
			// The invariant culture makes "1.5" read the same on any locale.
			Engine.Run (float.Parse (arg, CultureInfo.InvariantCulture));
			break;
		case "touch":
			TouchpadController pad = Object.FindObjectOfType<TouchpadController> ();
			// Any argument other than "down" releases the pad.
			if (pad == null)
				Console.WriteLine ("(no touchpad shown)");
			else if (arg == "down")
				pad.touchPadDown ();
			else
				pad.touchPadUp ();
			break;
		case "click":
			// Buttons are matched by name and by their component being enabled. The first match is
			// invoked and the method returns, so of two same-named buttons only the first in
			// FindObjectsOfType order fires.
			foreach (Button b in Object.FindObjectsOfType<Button> ())
				if (b.name == arg && b.enabled) {
					b.onClick.Invoke ();
					return;
				}
			Console.WriteLine ("(not clickable: " + arg + ")");
			break;
		case "tap":
			int n = int.Parse (arg);
			// Pointers are numbered from 1, so "tap 1" reaches LP_Pointers[0]. SendMessage stands
			// in for a mouse press on it.
			if (LevelProgressionHandler.instance == null || n < 1 || n > LevelProgressionHandler.instance.LP_Pointers.Length)
				Console.WriteLine ("(no map pointer " + arg + ")");
			else
				LevelProgressionHandler.instance.LP_Pointers[n - 1].gameObject.SendMessage ("OnMouseDown");
			break;
		case "drag":
			Drag (float.Parse (arg, CultureInfo.InvariantCulture));
			break;
		case "show":
			Show ();
			break;
		default:
			Console.WriteLine ("(unknown command: " + line + ")");
			break;
		}
	}

	static void Drag (float dx) {
		TouchpadHorizontal pad = Object.FindObjectOfType<TouchpadHorizontal> ();
		if (pad == null) {
			Console.WriteLine ("(no map touchpad shown)");
			return;
		}
		// One event with a horizontal delta serves the whole gesture: the press, the same delta on
		// each of 25 frames, then the release.
		PointerEventData e = new PointerEventData (null) { delta = new Vector2 (dx, 0f) };
		pad.OnPointerDown (e);
		for (int i = 0; i < 25; i++) {
			pad.OnDrag (e);
			Engine.Frame ();
		}
		pad.OnPointerUp (e);
	}

	// The active children of t, each with its own active children in brackets.
	static string Tree (Transform t) {
		string s = "";
		for (int i = 0; i < t.childCount; i++) {
			Transform c = t.GetChild (i);
			// An inactive child is dropped with its whole subtree, even where descendants are
			// active themselves. For a child A with active B and inactive C, the result is "
			// A(B)".
			string k = Tree (c);
			if (c.gameObject.activeSelf)
				s += " " + c.name + (k == "" ? "" : "(" + k.Trim () + ")");
		}
		return s;
	}

	static void Line (string kind, GameObject go) {
		// This prints a line such as "ui StartUI: Start LevelSelection" only for objects active in
		// the whole hierarchy, adding the colon part only when the tree is non-empty.
		if (go != null && go.activeInHierarchy)
			Console.WriteLine (kind + " " + go.name + (Tree (go.transform) == "" ? "" : ":" + Tree (go.transform)));
	}

	static void Show () {
		// The "ui" lines are the direct children of the UiManager's object; then come the map's
		// fixed objects and its pointers.
		if (UiManager.instance != null)
			for (int i = 0; i < UiManager.instance.transform.childCount; i++)
				Line ("ui", UiManager.instance.transform.GetChild (i).gameObject);
		LevelProgressionHandler map = LevelProgressionHandler.instance;
		if (map != null) {
			foreach (GameObject go in new[] { map.splashScreen, map.backButton, map.popLockedDialog, map.touchPad.gameObject })
				Line ("map", go);
			foreach (LP_PointerScript p in map.LP_Pointers)
				Line ("map", p.gameObject);
			Console.WriteLine ("map camera x: " + map.camHolder.position.x.ToString ("0.0", CultureInfo.InvariantCulture));
		}
		foreach (Text t in Object.FindObjectsOfType<Text> ())
			Text (t, t.text);
		// Level number TextMeshes on the map pointers are skipped by reference, so the map prints
		// no fifty number lines. Other TextMeshes, such as the cars' rank cards, still print.
		foreach (TextMesh t in Object.FindObjectsOfType<TextMesh> ())
			if (map == null || !Array.Exists (map.LP_Pointers, p => p.locationLevelNumber == t))
				Text (t, t.text);
	}

	static void Text (Component c, string text) {
		// Empty texts are skipped; others are prefixed with their parent's name, as in "text
		// Progress/CurrentLevel: 3".
		if (text != "")
			Console.WriteLine ("text " + (c.transform.parent != null ? c.transform.parent.name + "/" : "") + c.name + ": " + text);
	}
}
