// Part of the example host: the LevelN track scene (one generic track for Level1..Level50) as the Unity editor would have it stand.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static partial class Scenes {
	/// <summary>
	/// Builds every object of a level in a fresh scene. The local helpers share root, phase, nears
	/// and death, and each trap's calls read and write them in order.
	/// </summary>
	public static void Level () {
		Vector3 V (float x, float y, float z) { return new Vector3 (x, y, z); }
		Material Mat (string n, Color c) { return new Material (c) { name = n }; }
		// The lookAtCube, debris, smoke, finish character and coin prefabs below are built under
		// this inactive holder.
		Transform prefabs = Kit.PrefabHolder ();
		Material red = Mat ("Red", Color.red), yellow = Mat ("Yellow", Color.yellow), green = Mat ("Green", Color.green);

		// The path: 30 segments of 30 units; a bend at 0.37, a rise to a plateau at 0.47-0.57, a drop over a gap, a bend at 0.7.
		Transform[] wps = new Transform[31];
		// Waypoints start 1 above the ground, and Spot takes that 1 back off.
		Vector3 at = V (0, 1, 0);
		Transform holder = Kit.Obj ("Waypoints").transform;
		for (int i = 0; i < 31; i++) {
			wps[i] = Kit.Add<Waypoint> ("Waypoint " + i, holder, at).transform;
			// Each step adds one 30 unit segment, turned by the heading for that index: 0 degrees
			// before 10, 45 at 10 and 20, 90 in between, and 0 after 20. So waypoint 10 is at
			// (0,1,300) and waypoint 11 near (21.2,1,321.2). Heights add +2 after waypoints 14 and
			// 15 and -4 after 17, putting 16 and 17 at y 5 and 18 back at 1.
			at += Quaternion.Euler (0, i == 10 || i == 20 ? 45 : i > 10 && i < 20 ? 90 : 0, 0) * V (0, 0, 30) + V (0, i == 14 || i == 15 ? 2 : i == 17 ? -4 : 0, 0);
		}
		// Maps a path fraction, 0 at the first waypoint and 1 at the last, to a point through
		// iTween.
		Vector3 At (float t) { return iTween.PointOnPath (wps, t); }
		// An object on the road at path fraction t, facing along it: x across (right), y up from the ground, z along.
		Transform Spot (string name, float t, float a = 0, float h = 0, Transform parent = null) {
			Transform s = Kit.Obj (name, parent).transform;
			// The heading comes from points 0.002 to either side, flattened to the horizontal, so
			// objects stay upright on the rise and the drop.
			Vector3 d = At (t + 0.002f) - At (t - 0.002f);
			s.rotation = Quaternion.LookRotation (V (d.x, 0, d.z));
			// The parent is set before the world pose, so a parent does not shift the spot. h-1
			// undoes the waypoints' height, so h=0 is the road surface; Spot(n, 0.5f, -3, 1) lies
			// 3 left of center at waypoint height.
			s.position = At (t) + s.right * a + V (0, h - 1, 0);
			return s;
		}
		Transform ground = Kit.Obj ("Ground").transform;
		for (int k = 0; k < 30; k++) {
			// Segments 13 to 18 hold the rise, the plateau and the drop, so they get 15 flat boxes
			// instead of 5 to follow the slope in finer steps.
			int n = k >= 13 && k <= 18 ? 15 : 5;
			for (int j = 0; j < n; j++) {
				// This is the box's center fraction: segment 0 with n=5 gives 0.1/30, about
				// 0.0033, for its first box.
				float t = (k + (j + 0.5f) / n) / 30;
				// Fractions 0.567 to 0.594 get no ground, which opens the gap past the plateau
				// that the jump zones at 0.555 and 0.605 span. Boxes are 1 thick and centered 0.5
				// below, so their tops are at road level, and the extra 0.6 of length overlaps
				// neighbors.
				if (t < 0.567f || t > 0.594f)
					Kit.Box (Spot ("Ground", t, 0, -0.5f, ground).gameObject, V (14, 1, 30f / n + 0.6f));
			}
		}
		GameObject Zone (string name, Transform parent, Vector3 pos, Vector3 size, string tag = "Untagged") {
			GameObject z = Kit.Obj (name, parent, pos);
			Kit.Box (z, size, true);
			z.tag = tag;
			return z;
		}
		T Trigger<T> (string name, Transform parent, Vector3 pos, Vector3 size, string tag = "Untagged") where T : Component {
			return Zone (name, parent, pos, size, tag).AddComponent<T> ();
		}

		GameObject cube = Kit.Obj ("lookAtCube", prefabs);
		GameObject Debris (string name) {
			GameObject d = Kit.Obj (name, prefabs);
			d.AddComponent<Rigidbody> ();
			// The four boxes form a 2 by 2 grid: i%2 gives x 0 or 1, and i/2 gives y 0 or 1.
			for (int i = 0; i < 4; i++)
				Kit.Add<MeshRenderer> ("Box", d.transform, V (i % 2, i / 2, 0));
			return d;
		}
		GameObject crashBoxes = Debris ("CrashBoxes"), blastBoxes = Debris ("BlastBoxes");
		GameObject smoke = Kit.Add<ParticleSystem> ("DriftParticles", prefabs, V (0, 0.1f, -0.5f)).gameObject;
		GameObject finishChar = Kit.Add<Animation> ("FinishPointChar", prefabs).gameObject;
		Transform coins = Kit.Obj ("Coins").transform;
		CoinScript Coin (Transform parent, Vector3 pos) {
			CoinScript c = Trigger<CoinScript> ("Coin", parent, pos, V (1.5f, 2, 1.5f));
			c.coin = Kit.Add<MeshRenderer> ("coin", c.transform).gameObject;
			return c;
		}
		// CoinSpawner gets this prefab further down.
		GameObject coinPrefab = Coin (prefabs, V (0, 1, 0)).gameObject;

		// Cars: the player and three rivals, each with the rig CarBodyScript reads.
		TweenController tc = Kit.Add<TweenController> ("TweenController");
		// This matches the finish line placed at fraction 0.9 further down.
		tc.finishPercentage = 0.9f;
		tc.lookAtCube = cube.transform;
		tc.trailColor = Color.white;
		tc.waypoints = wps;
		// A new object dropped into the field of its own name, as the editor's drag and drop would.
		GameObject Slot (Component c, string name, Transform parent, Vector3 pos = default(Vector3)) {
			GameObject go = Kit.Obj (name, parent, pos);
			// GetField with no flags finds only public fields, so every slot name must match a
			// public field of c's type exactly. GameObject fields get the object; any other field
			// type gets its Transform.
			FieldInfo f = c.GetType ().GetField (name);
			f.SetValue (c, f.FieldType == typeof (GameObject) ? go : (object) go.transform);
			return go;
		}
		CarBodyScript Car (TweenController.TweenCar tw, string name, Color color, float lane, int grid) {
			// Cars line up by grid slot along -z: grid 0 is at z -10 and each slot is 6 further
			// back, so grid 3 is at -28.
			GameObject car = Kit.Obj (name, null, V (lane * 0.7f, 0, -10 - 6 * grid));
			// Layer 2 is Unity's built-in Ignore Raycast layer.
			car.layer = 2;
			Kit.Box (car, V (2, 1.4f, 4)).center = V (0, 0.9f, 0);
			car.AddComponent<Rigidbody> ().isKinematic = true;
			CarBodyScript body = car.AddComponent<CarBodyScript> ();
			Transform p = Slot (body, "carMainParent", car.transform, V (lane, 0, 0)).transform;
			// Each pivot is parented under the previous one, so the chain nests in this order.
			// roll ends up as carModel_RightRollPivot, which carries both the body chain and the
			// wheels.
			foreach (string n in new[] { "wheelsAndBody_RearPivot", "wheelsAndBody_FrontPivot", "carModel_DriftPivot", "carModel_RollPivot", "carModel_LeftRollPivot", "carModel_RightRollPivot" })
				p = Slot (body, n, p).transform;
			Transform roll = p;
			foreach (string n in new[] { "body_RearPivot", "body_FrontPivot", "mainBody" })
				p = Slot (body, n, p).transform;
			p.gameObject.AddComponent<MeshRenderer> ().material = Mat (name, color);
			string[] wn = { "FrontLeft", "FrontRight", "RearLeft", "RearRight" };
			for (int i = 0; i < 4; i++) {
				// Even i is the left side (x -0.9) and i below 2 is the front (z 1.4). Only the
				// rear wheels, i 2 and 3, get a skid trail.
				Transform parent = Slot (body, "parent_" + wn[i], roll, V (i % 2 == 0 ? -0.9f : 0.9f, 0.5f, i < 2 ? 1.4f : -1.4f)).transform;
				Transform pivot = Slot (body, "pivot_" + wn[i], parent, V (0, -0.5f, 0)).transform;
				if (i >= 2)
					Kit.Add<MeshRenderer> ("SkidTrail", pivot).material = Mat ("Skid", Color.black);
				GameObject wheel = Slot (body, "wheel_" + wn[i], pivot, V (0, 0.4f, 0));
				wheel.AddComponent<MeshCollider> ();
				wheel.AddComponent<MeshRenderer> ();
			}
			body.driftParticles = smoke;
			body.crashBoxesPrefab = crashBoxes;
			tw.car = car;
			tw.rankCard = Kit.Add<TextMesh> ("RankCard", car.transform, V (0, 3, 0));
			// Rank cards show grid+1, so the player's grid 2 shows "3".
			tw.rankCard.text = (grid + 1).ToString ();
			tw.rankCard.gameObject.AddComponent<LabelLookAt> ();
			return body;
		}
		tc.playerCar = new TweenController.TweenCar { carSpeed = 5, initialPathPercentage = 1 };
		CarBodyScript player = Car (tc.playerCar, "PlayerCar", new Color (0, 0, 1), 0, 2);
		player.tag = "Player";
		AnimationHandler driver = Kit.Add<AnimationHandler> ("char_T_Pose", player.mainBody.transform, V (0, 0.6f, -0.2f));
		driver.charMesh = Kit.Add<MeshRenderer> ("charMesh", driver.transform);
		Kit.Add<NeckScript> ("Neck", driver.transform, V (0, 0.5f, 0));
		driver.endPosition = Kit.Obj ("endPosition", player.transform, V (2.5f, 0, 0)).transform;
		driver.finishPointChar = finishChar;
		player.char_T_Pose = driver;
		Transform[] lane = new Transform[31];
		holder = Kit.Obj ("CustomWayPoints").transform;
		// This second lane runs 3 left of center at waypoint height, one point per fraction i/30.
		// Only the middle rival (i == 1) gets it; the others get empty arrays.
		for (int i = 0; i < 31; i++)
			lane[i] = Spot ("CustomWayPoint " + i, i / 30f, -3, 1, holder);
		Color[] colors = { Color.red, Color.green, Color.yellow };
		float[] lanes = { 2.5f, 0, -2.5f }, starts = { 2, 1.5f, 0.5f };
		tc.oppCars = new TweenController.OppCar[3];
		for (int i = 0; i < 3; i++) {
			tc.oppCars[i] = new TweenController.OppCar { initialPathPercentage = starts[i], customWayPoints = i == 1 ? lane : new Transform[0], pathColor = colors[i] };
			// Grids 0, 1 and 3 put OppCar1 and OppCar2 ahead of the player (grid 2) and OppCar3
			// behind.
			Car (tc.oppCars[i], "OppCar" + (i + 1), colors[i], lanes[i], i < 2 ? i : 3);
		}

		// Cameras.
		CamPathScript cams = Kit.Add<CamPathScript> ("CamRig");
		cams.mainCamTransform = Kit.Add<Camera> ("Main Camera", cams.transform).transform;
		cams.perfectBlast = Kit.Obj ("PerfectBlast", cams.mainCamTransform);
		cams.driftMapCam = Kit.Obj ("DriftMapCam").transform;
		cams.target = Kit.Obj ("CamTarget", player.transform, V (0, 1, 0)).transform;
		cams.camWaypoints = new Transform[31];
		holder = Kit.Obj ("CamPath").transform;
		// Camera points ride 1 above each waypoint, which is 2 above the road.
		for (int i = 0; i < 31; i++)
			cams.camWaypoints[i] = Kit.Obj ("CamPoint " + i, holder, wps[i].position + V (0, 1, 0)).transform;
		CustomFollow chase = Kit.Add<CustomFollow> ("ChaseCam");
		chase.cam = chase.gameObject.AddComponent<Camera> ();
		chase.target = player.transform;
		chase.distance = 8;
		chase.height = 3;
		// Both damping fields are non-public, hence the NonPublic | Instance lookup; each is set
		// to 3.
		foreach (string f in new[] { "rotationDamping", "heightDamping" })
			typeof (CustomFollow).GetField (f, BindingFlags.NonPublic | BindingFlags.Instance).SetValue (chase, 3f);

		// Traps: a root on the road with the trap script, TrapStatus, lights and a crossed trigger; moving parts
		// carry a deadly box, a DeathTrap trigger that stops rivals while it is in their way, and near-miss triggers.
		Transform root = null;
		List<NearMissScript> nears = new List<NearMissScript> ();
		GameObject death = null;
		float phase = 0;
		MeshRenderer Lamp (Transform parent, float a, float h) {
			MeshRenderer m = Kit.Add<MeshRenderer> ("WarningLight", parent, V (a, h, 0));
			m.sharedMaterial = red;
			return m;
		}
		// Trap resets the shared root, phase and near-miss list, so the Part, Death, Rail and Lamp
		// calls that follow attach to this trap until the next Trap. Its name is the type name
		// without "_Script", e.g. "Trap1". dynamic lets the same field names be set on each trap
		// script type.
		dynamic Trap<T> (float t, float delay, float crossZ = 4) where T : Component {
			root = Spot (typeof (T).Name.Replace ("_Script", ""), t);
			phase = delay;
			nears.Clear ();
			TrapStatus st = root.gameObject.AddComponent<TrapStatus> ();
			st.redMat = red;
			st.yellowMat = yellow;
			st.greenMat = green;
			dynamic trap = root.gameObject.AddComponent<T> ();
			trap.statusRef = st;
			// The crossed trigger is 16 wide, past the 14 unit road, and sits crossZ ahead of the
			// root.
			trap.trapCrossedTrigger = Trigger<TrapCrossedScript> ("TrapCrossed", root, V (0, 1.5f, crossZ), V (16, 4, 1));
			// TrapPipe_Script takes its lights per moving part instead.
			if (typeof (T) != typeof (TrapPipe_Script))
				trap.warningLightMeshes = new[] { Lamp (root, -8, 3), Lamp (root, 8, 3) };
			return trap;
		}
		DeathTrap Death (Transform parent, Vector3 center, Vector3 size) {
			DeathTrap d = Trigger<DeathTrap> ("DeathTrigger", parent, Vector3.zero, size);
			d.GetComponent<BoxCollider> ().center = center;
			d.TrapMainParent = root.gameObject;
			d.blastBoxes_Prefab = blastBoxes;
			// death keeps the latest DeathTrap's object, which the trap being built reads for its
			// trapTrigger.
			death = d.gameObject;
			return d;
		}
		Transform Rail () {
			Transform r = Kit.Obj ("Rail", root).transform;
			// The rail is turned 90 degrees so that a forward move on it runs across the road.
			r.localRotation = Quaternion.Euler (0, 90, 0);
			return r;
		}
		// Boxes in pairs of (center, size) in the part's space: the deadly box, the DeathTrap trigger, then near-miss triggers; zero sizes are left out.
		TrapTweenScript Part (Transform parent, Vector3 pos, params Vector3[] boxes) {
			GameObject part = Kit.Obj ("MovingPart", parent, pos);
			part.layer = 2;
			// Part reads boxes[1] and boxes[3], so at least four vectors are needed. A zero deadly
			// size also leaves the part untagged.
			if (boxes[1] != Vector3.zero) {
				part.tag = "dead";
				Kit.Box (part, boxes[1]).center = boxes[0];
			}
			if (boxes[3] != Vector3.zero)
				Death (part.transform, boxes[2], boxes[3]);
			// Near-miss pairs start at index 4, and a trailing unpaired vector is ignored.
			for (int i = 4; i + 1 < boxes.Length; i += 2)
				nears.Add (Trigger<NearMissScript> ("NearMiss", part.transform, boxes[i], boxes[i + 1]));
			TrapTweenScript tw = part.AddComponent<TrapTweenScript> ();
			// startDelay takes the phase of the most recent Trap call.
			tw.startDelay = phase;
			return tw;
		}
		TrapTweenScript Move (TrapTweenScript tw, TrapTweenScript.MoveType m, float dist, float time, float ping, float pong) {
			tw.tweenType = TrapTweenScript.TweenType.move;
			tw.loopTween = iTween.LoopType.pingPong;
			tw.moveType = m;
			tw.moveDistance = dist;
			tw.tweenTime = time;
			tw.pingDelay = ping;
			tw.pongDelay = pong;
			return tw;
		}
		TrapTweenScript Scale (TrapTweenScript tw, float x, float time, float delay) {
			tw.tweenType = TrapTweenScript.TweenType.scale;
			tw.loopTween = iTween.LoopType.pingPong;
			tw.scale_X = x;
			tw.scale_Y = tw.scale_Z = 1;
			tw.tweenTime = time;
			tw.tweenDelay = delay;
			return tw;
		}
		// A part at the left road edge that grows across the road when scaled along x.
		TrapTweenScript Grower () {
			// The deadly box spans local x 0 to 1. Scaled by 8.5 it spans 0 to 8.5, which is root
			// x -7 to 1.5.
			return Part (root, V (-7, 0, 0), V (0.5f, 1, 0), V (1, 2, 2), V (1.1f, 1, -4.5f), V (1.6f, 2, 7), V (1.15f, 1, 0), V (0.3f, 2, 2));
		}

		// Start delays phase each trap so that the pedal held from 8 s after the level loads (Start clicked at 4 s) meets it open.
		dynamic trap = Trap<Trap1_Script> (0.07f, 5.92f);
		trap.movingPart = Move (Part (Rail (), Vector3.zero, V (0, 1.5f, 0), V (1, 3, 14), V (4.5f, 1.5f, 2.5f), V (7, 3, 19), V (0, 1.5f, 8), V (1, 3, 2)), TrapTweenScript.MoveType.forward, 17, 4, 1, 3);
		// ToArray copies the list before the next Trap clears it.
		trap.nearMissTriggers = nears.ToArray ();

		trap = Trap<Trap3_Script> (0.105f, 7.32f);
		trap.movingPart = Move (Part (root, V (0, 1.5f, 0), Vector3.zero, V (14, 3, 2), V (0, -2, -4.5f), V (14, 7, 7), V (0, -2.25f, 0), V (14, 1.5f, 2)), TrapTweenScript.MoveType.down, 8, 4, 1, 3);
		trap.nearMissTriggers = nears.ToArray ();

		trap = Trap<Trap6_Script> (0.155f, 2.32f);
		trap.movingPart = Move (Part (root, V (9, 1, 0), Vector3.zero, V (4, 2, 2), V (0, 0, -4.5f), V (16, 2, 7), V (2.75f, 0, 0), V (1.5f, 2, 2), V (-2.75f, 0, 0), V (1.5f, 2, 2)), TrapTweenScript.MoveType.right, 18, 4, 3, 3);
		trap.nearMissTriggers = nears.ToArray ();
		// Trap6_Script takes the DeathTrap's GameObject here, while Trap26_Script below takes its
		// Transform.
		trap.trapTrigger = death;

		trap = Trap<Trap26_Script> (0.205f, 9.32f);
		trap.movingPart = Scale (Grower (), 8.5f, 2, 3);
		trap.nearMissTriggers = nears.ToArray ();
		trap.trapTrigger = death.transform;

		trap = Trap<Trap10_Script> (0.26f, 5.02f);
		trap.movingPart = Scale (Grower (), 8.5f, 2, 2);
		trap.nearMissTriggers = nears.ToArray ();

		trap = Trap<Trap13_Script> (0.295f, 2.42f);
		Transform track = Kit.Obj ("Path", root).transform;
		// The three path points sit at root x -10, 0 and 10, and the cart starts on the first one.
		for (int i = 0; i < 3; i++)
			Kit.Obj ("Point " + i, track, V (i * 10 - 10, 1, 0));
		TrapTweenScript cart = Move (Part (root, V (-10, 1, 0), Vector3.zero, V (3, 2, 2), V (0, 0, -4.5f), V (11, 2, 7), V (2.25f, 0, 0), V (1.5f, 2, 2), V (-2.25f, 0, 0), V (1.5f, 2, 2)), TrapTweenScript.MoveType.onPath, 0, 0, 0, 0);
		cart.tweenPathParent = track;
		cart.tweenSpeed = 6;
		cart.tweenDelay = 2;
		trap.movingPart = cart;
		trap.nearMissTriggers = nears.ToArray ();

		trap = Trap<Trap23_Script> (0.415f, 4.22f);
		// Only a near-miss trigger rides on this part; the solid InvisibleCollider and the
		// DeathTrap under TrapTrigger stay in place.
		trap.movingPart = Move (Part (Rail (), V (0, 0, 13), Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, V (0, 1.5f, -7.75f), V (2, 3, 1.5f)), TrapTweenScript.MoveType.forward, 13, 4, 3, 1);
		trap.nearMissTriggers = nears.ToArray ();
		GameObject wall = Kit.Obj ("InvisibleCollider", root, V (0, 1.5f, 0));
		wall.layer = 2;
		Kit.Box (wall, V (14, 3, 1));
		trap.invisibleCollider = wall;
		// Death returns the trigger, whose parent is the TrapTrigger object at root x 7. That
		// parent, turned -90 degrees, becomes trapTrigger.
		Transform grow = Death (Kit.Obj ("TrapTrigger", root, V (7, 0, 0)).transform, V (-3.5f, 1.5f, 7), V (5, 3, 14)).transform.parent;
		grow.localRotation = Quaternion.Euler (0, -90, 0);
		trap.trapTrigger = grow;

		// crossZ 9 puts the crossed trigger further ahead than the default 4.
		trap = Trap<Trap7_Script> (0.445f, 0.42f, 9);
		// The arm pivots at root x 8 and its deadly box reaches 8 inward, covering x 0 to 8. The
		// near-miss trigger sits just past its tip at x -0.75.
		TrapTweenScript spin = Part (root, V (8, 0, 0), V (-4, 1, 0), V (8, 2, 1), V (-4.5f, 1, 0), V (9, 2, 8), V (-8.75f, 1, 0), V (1.5f, 2, 1.5f));
		spin.tweenType = TrapTweenScript.TweenType.rotate;
		spin.rotationType = TrapTweenScript.RotateType.constantRotation;
		spin.yRotationSpeed = 5;
		trap.movingPart = spin;
		trap.nearMissTriggers = nears.ToArray ();

		trap = Trap<Trap8_Script> (0.625f, 2.42f);
		TrapTweenScript hammer = Move (Part (root, V (0, 1.5f, 0), Vector3.zero, V (14, 3, 2), V (0, -2, -4.5f), V (14, 7, 7), V (0, -2.25f, 0), V (14, 1.5f, 2)), TrapTweenScript.MoveType.down, 8, 1.5f, 0, 0);
		// Unlike the ping-pong traps above, this one uses the plain loop type.
		hammer.loopTween = iTween.LoopType.loop;
		hammer.tweenDelay = 2;
		trap.movingPart = hammer;
		trap.nearMissTriggers = nears.ToArray ();

		trap = Trap<TrapPipe_Script> (0.645f, 5.48f);
		trap.movingPartAndThierWarning = new TrapPipe_Script.movingPartAndThierWarningLights[2];
		// Two 7 wide halves sit at root x -3.5 and 3.5. Ping delays of 1 and 1.5 and pong delays
		// of 2.5 and 2 set them apart, and each half gets three stacked lights at x -8 or 8.
		for (int i = 0; i < 2; i++)
			trap.movingPartAndThierWarning[i] = new TrapPipe_Script.movingPartAndThierWarningLights {
				movingPart = Move (Part (root, V (i * 7 - 3.5f, 1.5f, 0), Vector3.zero, V (7, 3, 1.5f), V (0, 2, -4.5f), V (7, 7, 7), V (0, 2.25f, 0), V (7, 1.5f, 1.5f)), TrapTweenScript.MoveType.up, 7, 2.4f, 1 + 0.5f * i, 2.5f - 0.5f * i),
				warningLightMeshes = new[] { Lamp (root, i * 16 - 8, 2), Lamp (root, i * 16 - 8, 2.6f), Lamp (root, i * 16 - 8, 3.2f) }
			};
		trap.nearMissTriggers = nears.ToArray ();

		// The cutter: an overhead blade sweeping across the road; its trigger snaps to the other side as it passes.
		root = Spot ("Cutter", 0.662f);
		Transform rail = Rail ();
		// Four zero vectors give the blade no colliders. It starts 8 to the right on the rail at
		// height 4.5, and its forward move is 16 units.
		TrapTweenScript blade = Move (Part (rail, V (0, 4.5f, 8), Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero), TrapTweenScript.MoveType.forward, 16, 3, 1, 1);
		Trigger<LeftCutterTrigger> ("LeftCutterTrigger", rail, Vector3.zero, V (2, 3, 3)).movingPart = blade.transform;

		// Coins, obstacles, the jump, a test tween.
		foreach (float t in new[] { 0.04f, 0.235f, 0.49f, 0.51f, 0.77f })
			for (int i = 0; i < 3; i++)
				Coin (Spot ("CoinRow", t + 0.004f * i, 0, 0, coins), V (0, 1, 0));
		// CoinSpawner is wired to the prefab, the Coins parent and the player, but is left
		// disabled.
		CoinSpawner spawner = Kit.Add<CoinSpawner> ("CoinSpawner");
		spawner.coinPrefab = coinPrefab;
		spawner.coinParent = coins;
		spawner.playerCar = player.transform;
		spawner.enabled = false;
		// Each vector is read as (path fraction, sideways offset), with z unused: 0.78 with -2
		// puts an obstacle 2 left of center.
		foreach (Vector3 o in new[] { V (0.13f, 0, 0), V (0.132f, 1.2f, 0), V (0.78f, -2, 0), V (0.782f, 1, 0) })
			Trigger<ObstacleScript> ("Obstacle", Spot ("ObstacleSpot", o.x, o.y), V (0, 0.75f, 0), V (1, 1.5f, 1));
		Zone ("JumpStart", Spot ("Jump", 0.555f), V (0, 1.5f, 0), V (16, 4, 1), "JumpStart");
		Zone ("JumpEnd", Spot ("Landing", 0.605f), V (0, 1.5f, 0), V (16, 4, 1), "JumpEnd");
		// FlagStart and FlagEnd are both 10 left of center, 0.015 of the path apart.
		TweenTest flag = Kit.Add<TweenTest> ("TweenTestFlag", null, Spot ("FlagStart", 0.18f, -10, 1).position);
		flag.targetPos = Spot ("FlagEnd", 0.195f, -10, 1);

		// Drift zones at the second bend and after it, the time manipulator between them, the slow-motion zone after.
		TimeManipulator time = Kit.Add<TimeManipulator> ("TimeManipulator");
		time.driftEntries = new Transform[2];
		float[] zone = { 0.675f, 0.74f, 0.8f, 0.84f };
		for (int z = 0; z < 2; z++) {
			// lo and hi start at the zone's first point and widen to the minimum and maximum of
			// samples every 0.002 along it, giving an axis-aligned box around the curve.
			Vector3 lo = At (zone[2 * z]), hi = lo;
			for (float t = zone[2 * z]; t < zone[2 * z + 1]; t += 0.002f) {
				Vector3 q = At (t);
				lo = V (Mathf.Min (lo.x, q.x), Mathf.Min (lo.y, q.y), Mathf.Min (lo.z, q.z));
				hi = V (Mathf.Max (hi.x, q.x), Mathf.Max (hi.y, q.y), Mathf.Max (hi.z, q.z));
			}
			// Padding of 12 in x and z reaches 6 past the sampled center line on each side; 4 in y
			// adds height.
			DriftAreaTrigger area = Trigger<DriftAreaTrigger> ("DriftZone " + (z + 1), null, (lo + hi) * 0.5f, hi - lo + V (12, 4, 12), "StartDriftZone");
			area.gameObject.AddComponent<MeshRenderer> ();
			area.pre_DriftMat = Mat ("PreDrift", Color.white);
			area.post_DriftMat = Mat ("PostDrift", new Color (0, 1, 1));
			area.gameObject.AddComponent<DriftZoneCam> ().camPoint = Kit.Obj ("CamPoint", area.transform, V (0, 10, 0)).transform;
			// Each entry sits at its zone's start fraction, under the TimeManipulator but at its
			// own world pose.
			time.driftEntries[z] = Spot ("DriftEntry " + (z + 1), zone[2 * z], 0, 0, time.transform);
		}
		SlowMotion slow = Trigger<SlowMotion> ("SlowMotion", Spot ("SlowMotionZone", 0.855f), V (0, 1.5f, 0), V (16, 4, 2));
		slow.timeScale = 0.4f;
		slow.speed = 0.05f;

		// The finish line with four end points by rank, and the finish camera beside them.
		Transform finish = Trigger<FinishPointScript> ("FinishPoint", Spot ("Finish", 0.9f), V (0, 1.5f, 0), V (16, 4, 1), "FinishPoint").transform;
		FinishPointScript ends = finish.GetComponent<FinishPointScript> ();
		ends.endPoints = new Transform[4];
		// End points are 3 apart at x -4.5, -1.5, 1.5 and 4.5, 15 ahead. Their y of -1.5 cancels
		// the trigger's 1.5 height.
		for (int i = 0; i < 4; i++)
			ends.endPoints[i] = Kit.Obj ("EndPoint " + (i + 1), finish, V (i * 3 - 4.5f, -1.5f, 15)).transform;
		Transform finishCam = Spot ("FinishCam", 0.935f, 10, 3);
		finishCam.gameObject.tag = "FinishCam";
		// The finish camera, 10 right and 3 up at fraction 0.935, aims at the center of the end
		// point row.
		finishCam.rotation = Quaternion.LookRotation (finish.TransformPoint (V (0, -1.5f, 15)) - finishCam.position);
	}
}
