using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Rules the race jobs rest on: the path curve, trap scoring, rage against deadly parts.
public class RaceRulesTests : RaceHarness {
	[Fact]
	public void PointOnPathPassesThroughItsPointsAndReflectsTheEndSegments () {
		float[] xs = { 0, 1, 3, 6 };
		Transform[] path = xs.Select (x => new GameObject ("Point").transform).ToArray ();
		for (int i = 0; i < path.Length; i++)
			path[i].position = new Vector3 (xs[i], 0, 0);
		for (int i = 0; i < path.Length; i++)
			Assert.Equal (xs[i], iTween.PointOnPath (path, i / 3f).x, 4);
		// Catmull-Rom with the outer control points reflected: -1 before the first, 9 after the last.
		Assert.Equal (0.4375f, iTween.PointOnPath (path, 1 / 6f).x, 4);
		Assert.Equal (4.4375f, iTween.PointOnPath (path, 5 / 6f).x, 4);
	}

	[Fact]
	public void ATrapGivesOneNearMissNoPerfectAfterItAndNoNearMissAfterCrossing () {
		Play ("wait 4");
		TrapStatus missed = Object.FindObjectsOfType<TrapStatus> ().First (t => t.name == "Trap1");
		TrapStatus crossed = Object.FindObjectsOfType<TrapStatus> ().First (t => t.name == "Trap6");
		missed.currentTrapStage = crossed.currentTrapStage = TrapStatus.trapStage.GREEN;
		int mark = Mark;
		missed.nearMissTriggered ();
		missed.nearMissTriggered ();
		missed.trapCrossed ();
		Assert.False (Ui.perfectText.activeSelf);
		crossed.trapCrossed ();
		crossed.nearMissTriggered ();
		Assert.True (Ui.perfectText.activeSelf);
		Assert.Single (Regex.Matches (Since (mark), "NearMiss!"));
	}

	// J6's crash at Trap1, raging: the trap is blasted away and the car drives on.
	[Fact]
	public void RageTurnsTheCrashAtATrapIntoABlast () {
		Play ("wait 0.5", "click Start", "wait 2.5");
		Player.carPos.inRageMode = true;
		Trap1_Script trap = Object.FindObjectOfType<Trap1_Script> ();
		string log = Play ("touch down", "wait 4");
		Assert.False (Player.carBody.crashed);
		Assert.Contains ("Blast Trap", log);
		Assert.False (trap.gameObject.activeSelf);
		Assert.True (Player.pathPercentage > 0.1f);
	}
}
