// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in a plain key=value text file. Plain replacement, not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, string> data;
		static string path;

		// Loaded on first use from the file named by PLAYERPREFS_FILE, else PlayerPrefs.txt.
		static Dictionary<string, string> Data {
			get {
				if (data == null) {
					data = new Dictionary<string, string> ();
					path = Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE");
					if (string.IsNullOrEmpty (path))
						path = "PlayerPrefs.txt";
					if (File.Exists (path))
						foreach (string line in File.ReadAllLines (path)) {
							int eq = line.IndexOf ('=');
							if (eq > 0)
								data[line.Substring (0, eq)] = line.Substring (eq + 1);
						}
				}
				return data;
			}
		}

		internal static void Reset () { data = null; }

		/// <summary>
		/// Each set rewrites the whole file at once. Unity holds changes in memory and writes them
		/// on Save or when the application quits.
		/// </summary>
		static void Set (string key, string value) {
			Data[key] = value;
			Write ();
		}

		static void Write () {
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, string> kv in data)
				lines.Add (kv.Key + "=" + kv.Value);
			File.WriteAllLines (path, lines);
		}

		public static int GetInt (string key, int defaultValue = 0) {
			string s;
			int v;
			return Data.TryGetValue (key, out s) && int.TryParse (s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static void SetInt (string key, int value) { Set (key, value.ToString (CultureInfo.InvariantCulture)); }

		public static string GetString (string key, string defaultValue = "") {
			string s;
			return Data.TryGetValue (key, out s) ? s : defaultValue;
		}

		public static void SetString (string key, string value) { Set (key, value); }

		public static void DeleteAll () {
			Data.Clear ();
			Write ();
		}
	}
}
