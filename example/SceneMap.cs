// Part of the example host: the LevelProgression scene (the level map) as the Unity editor would have it.
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes {
	public static void LevelProgression () {
		LevelProgressionHandler lp = Kit.Add<LevelProgressionHandler> ("LevelProgressionHandler");
		lp.camHolder = Kit.Obj ("camHolder", null, new Vector3 (0, 3, -8)).transform;
		lp.mainCamTransform = Kit.Add<Camera> ("Main Camera", lp.camHolder).transform;
		lp.unlockedLevelPic = new Sprite ("unlockedLevelPic");
		lp.lockedLevelPic = new Sprite ("lockedLevelPic");
		Transform map = Kit.Obj ("Map").transform;
		lp.mapParts = new Transform[5];
		// Each map part stands for 10 pointers: part k sits at 30k+13.5, the midpoint of pointers
		// 10k to 10k+9, which lie at x 30k to 30k+27.
		for (int i = 0; i < 5; i++)
			lp.mapParts[i] = Kit.Obj ("mapPart " + (i + 1), map, new Vector3 (i * 30 + 13.5f, 0, 1)).transform;
		lp.LP_Pointers = new LP_PointerScript[50];
		lp.extra_LP_Pointers = new LP_PointerScript[0];
		for (int i = 0; i < 50; i++) {
			// Pointers are 3 apart, so pointer 50 is at x 147. The box collider lets the pointer
			// receive mouse presses.
			LP_PointerScript p = lp.LP_Pointers[i] = Kit.Add<LP_PointerScript> ("LP_Pointer " + (i + 1), map, new Vector3 (i * 3, 0, 0));
			Transform t = p.transform;
			Kit.Box (p.gameObject, new Vector3 (2, 2, 0.2f));
			p.locationPic = Kit.Add<SpriteRenderer> ("locationPic", t);
			// This TextMesh is the one Runner's show command leaves out.
			p.locationLevelNumber = Kit.Add<TextMesh> ("locationLevelNumber", p.locationPic.transform, new Vector3 (0, 0, -0.1f));
			p.completeStamp = Kit.Obj ("completeStamp", t, new Vector3 (0, -0.5f, -0.2f));
			p.lockImg = Kit.Obj ("lockImg", t, new Vector3 (0, 0, -0.2f));
			p.unLockImg = Kit.Add<SpriteRenderer> ("unLockImg", t, new Vector3 (0, 0, -0.2f));
			p.shatteredLock = Kit.Obj ("shatteredLock", t, new Vector3 (0, 0, -0.2f));
			// The shattered lock starts hidden.
			p.shatteredLock.SetActive (false);
			p.stars = new GameObject[3];
			// The three stars sit at x -1, 0 and 1 above the pointer.
			for (int s = 0; s < 3; s++)
				p.stars[s] = Kit.Obj ("star" + (s + 1), t, new Vector3 (s - 1, 1.2f, -0.2f));
		}
		Transform canvas = Kit.Obj ("MapCanvas").transform;
		lp.splashScreen = Kit.Obj ("splashScreen", canvas);
		lp.touchPad = Kit.Add<TouchpadHorizontal> ("TouchpadHorizontal", canvas);
		Button back = Kit.Add<Button> ("Back", canvas);
		// The Back and OK buttons call the handler's methods directly; the runner's click command
		// invokes these listeners by button name.
		back.onClick.AddListener (lp.backButtonPressed);
		lp.backButton = back.gameObject;
		lp.popLockedDialog = Kit.Obj ("popLockedDialog", canvas);
		Kit.Add<Button> ("OK", lp.popLockedDialog.transform).onClick.AddListener (lp.turnOffDialog);
	}
}
