// Stand-in for the GameAnalytics SDK (namespace GameAnalyticsSDK): prints each progression event instead of sending it.
using System;

namespace GameAnalyticsSDK {
	public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

	public static class GameAnalytics {
		public static void NewProgressionEvent (GAProgressionStatus status, string progression01) {
			Console.WriteLine ("GameAnalytics: " + status + " " + progression01);
		}
	}
}
