/*
 * xUnit tests that drive the game scene frame by frame through the static Host harness. Each
 * constructor resets Host, points the prefs file at a temp path and deletes it, and builds a new
 * scene. Each test then queues input (clicks, keys, mouse buttons, scroll) and advances frames
 * with Run or Wait. Assertions read GUI texts, counts of played sound names, and private GameMgr
 * fields through reflection. Firing a marker always takes the same steps: pick it with a number
 * key, turn the muzzle onto the target, press mouse button 0, then let time pass so the projectile
 * can land.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The engine state is static: one test at a time, each on a freshly built scene.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Every field is reassigned per test, because xUnit creates a new instance for each fact.
/// </summary>
public class GameTests {
	readonly GameMgr gm;
	readonly Transform level1, player;
	// points on the wall's face (z 11.5) that span a triangle, and one inside it
	static readonly Vector3 A = new Vector3 (-1.5f, 1.2f, 11.5f), B = new Vector3 (1.5f, 1.2f, 11.5f), C = new Vector3 (0, 3, 11.5f), Inside = new Vector3 (0, 1.8f, 11.5f);

	/// <summary>
	/// Deleting the prefs file means no unlocked levels carry over from tests that write or update
	/// it. File.Delete does not throw when the file is absent.
	/// </summary>
	public GameTests () {
		Host.Reset ();
		Host.PrefsFile = Path.Combine (Path.GetTempPath (), "tri-tests-prefs.txt");
		File.Delete (Host.PrefsFile);
		gm = Scene.Build ();
		level1 = gm.levels[0].transform;
		player = gm.player.transform;
	}

	static void Run (int frames) {
		for (int i = 0; i < frames; i++)
			Host.Frame ();
	}

	/// <summary>
	/// The cast drops the fraction, so a wait rounds down to whole frames.
	/// </summary>
	static void Wait (float seconds) => Run ((int)(seconds / Host.Step));
	static List<string> Texts => Host.Gui.Select (g => g.text).ToList ();
	static int Played (string sound) => Host.Sounds.Count (s => s == sound);
	/// <summary>
	/// Reads a private instance field of GameMgr by name. A wrong name makes GetField return null,
	/// so the call throws instead of returning a default.
	/// </summary>
	T Field<T> (string name) => (T)typeof (GameMgr).GetField (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (gm);
	TriPoint[] Points => Field<TriPoint[]> ("triPoints");
	List<Triangle> Triangles => Field<List<Triangle>> ("triangles");
	Mesh Net => Field<Mesh> ("netMesh");
	/// <summary>
	/// The aim readout is taken as the second GUI element; the first holds the level title during
	/// play.
	/// </summary>
	string AimText => Host.Gui.Skip (1).First ().text;
	/// <summary>
	/// Host's private static object list, used to find objects spawned at runtime, such as
	/// explosions.
	/// </summary>
	static List<GameObject> Spawned => (List<GameObject>)typeof (Host).GetField ("objects", BindingFlags.Static | BindingFlags.NonPublic).GetValue (null);

	/// <summary>
	/// Single throws unless exactly one button has this text. The click lands one unit inside the
	/// button's corner, and one frame runs so the click is handled.
	/// </summary>
	static void Click (string button) {
		Rect r = Host.Gui.Single (g => g.kind == "button" && g.text == button).rect;
		Host.Click (r.x + 1, r.y + 1);
		Run (1);
	}

	/// <summary>
	/// The first frame draws the menu so the button exists. The four frames after the click cover
	/// the level start, during which Die and ReachedExit are ignored.
	/// </summary>
	void StartLevel1 () {
		Run (1);
		Click ("Start\nLevel\n1/5");
		Run (4);
	}

	static void Press (KeyCode key) {
		Host.Key (key);
		Run (1);
	}

	GameObject Put (string name, Vector3 position, Vector3 size) => Scene.Box (name, level1, position, size);

	// turns the player until the muzzle points at the target
	void Aim (Vector3 target) {
		// The muzzle sits away from the player's pivot, so each turn moves it. Re-aiming from the
		// new muzzle position several times brings the two into line.
		for (int i = 0; i < 5; i++)
			player.LookAt (player.position + (target - gm.muzzle.position));
		Run (1);
	}

	/// <summary>
	/// The one-second wait gives the marker time to fly and land before anything is checked.
	/// </summary>
	void Fire (Vector3 target) {
		Aim (target);
		Host.Mouse (0);
		Run (1);
		Wait (1);
	}

	/// <summary>
	/// The number keys select markers 1–3, and the third shot completes the triangle.
	/// </summary>
	void FireTriangle (Vector3 a, Vector3 b, Vector3 c) {
		Press (KeyCode.Alpha1);
		Fire (a);
		Press (KeyCode.Alpha2);
		Fire (b);
		Press (KeyCode.Alpha3);
		Fire (c);
	}

	static void Near (Vector3 expected, Vector3 actual) => Assert.True (Vector3.Distance (expected, actual) < .01f, $"expected {expected}, got {actual}");

	[Fact]
	public void MainMenuShowsTitleAndUnlockedLevelsTogglesAndQuits () {
		// Written before the first frame so the menu reads it when first drawn.
		File.WriteAllText (Host.PrefsFile, "level2=1");
		Run (1);
		Assert.Equal (new[] { ">TRI< - Made For Ludum Dare #20", "Start\nLevel\n1/5", "Start\nLevel\n3/5", "EXIT" }, Texts);
		Click ("Start\nLevel\n1/5");
		Run (4);
		// Escape alternates between the pause menu and play; the last pause is left with the "Back
		// to Game!" button instead.
		Press (KeyCode.Escape);
		Assert.Contains ("Back to Game!", Texts);
		Press (KeyCode.Escape);
		Assert.Equal ("Level 1", Texts[0]);
		Press (KeyCode.Escape);
		Click ("Back to Game!");
		Run (1);
		Assert.Equal ("Level 1", Texts[0]);
		Press (KeyCode.Escape);
		Click ("EXIT");
		Assert.True (Host.Quit);
	}

	[Fact]
	public void StartingALevelPlacesThePlayerGivesTheWeaponAndUnlocksIt () {
		gm.levels[1].hasWeaponFromStart = false;
		gm.levels[1].start.position = new Vector3 (2, 1, 0);
		StartLevel1 ();
		Near (new Vector3 (0, 1, 0), player.position);
		Assert.True (gm.playersWeapon.active);
		gm.StartLevel (1);
		Run (4);
		Assert.Equal ("Level 2", Texts[0]);
		Near (new Vector3 (2, 1, 0), player.position);
		Assert.False (gm.playersWeapon.active);
		// Starting level 2 hides level 1.
		Assert.False (level1.gameObject.active);
		// Rebuilding from a reset Host shows that the level 2 unlock was stored in the prefs file.
		Host.Reset ();
		Scene.Build ();
		Run (1);
		Assert.Contains ("Start\nLevel\n2/5", Texts);
	}

	[Fact]
	public void AMarkerSticksWhereItLandsAndMissesANoPointSurface () {
		// The glass spans z 11.0–11.5, so its front face covers the wall at x 4–6 and y 1–3.
		Put ("Glass", new Vector3 (5, 2, 11.25f), new Vector3 (2, 2, .5f)).tag = "noPoint";
		StartLevel1 ();
		Fire (A);
		Assert.Equal (1, Played ("soundProjectileSet"));
		Wait (1);
		Assert.True (Points[0].hasPosition);
		// The marker rests 0.15 in front of the wall face, at z 11.35 rather than 11.5.
		Near (new Vector3 (A.x, A.y, 11.35f), Points[0].pos);
		Near (Points[0].pos, Points[0].projectile.transform.position);
		Press (KeyCode.Alpha2);
		Fire (new Vector3 (5, 2, 11));
		Assert.Equal (1, Played ("soundProjectileMiss"));
		Assert.False (Points[1].hasPosition);
	}

	[Fact]
	public void ThreeJoinedMarkersSpanATwoFacedNetTriangle () {
		StartLevel1 ();
		FireTriangle (A, B, C);
		// Only the net layer is tested, so a hit here comes from the new triangle's collider.
		Assert.True (Physics.Raycast (new Ray (gm.mainCam.transform.position, Inside - gm.mainCam.transform.position), out RaycastHit hit, 100, gm.netLayer));
		Mesh mesh = hit.collider.GetComponent<MeshFilter> ().sharedMesh;
		// Six vertices hold the same triangle twice, once per face; the opposite normals show that
		// the faces point away from each other.
		Assert.Equal (6, mesh.vertices.Length);
		Assert.Equal (new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
		Near (-mesh.normals[0], mesh.normals[3]);
	}

	[Fact]
	public void RightClickKeepsTheTriangleAndAMarkerRestsOnIt () {
		StartLevel1 ();
		FireTriangle (A, B, C);
		Host.Mouse (1);
		Run (1);
		Assert.Equal (1, Played ("soundTriPerm"));
		Assert.Single (Triangles);
		// Keeping the triangle frees all three markers.
		Assert.DoesNotContain (Points, p => p.hasPosition);
		// Marker 3 is still selected, so this shot fills index 2. It stops on the kept triangle,
		// in front of the wall.
		Fire (Inside);
		Assert.Same (Triangles[0], Points[2].collidingWith);
		Assert.True (Points[2].pos.z < 11.3f);
	}

	[Fact]
	public void KeysAndScrollWheelChooseTheMarker () {
		StartLevel1 ();
		Texture Plate () => gm.weaponNumberPlate.sharedMaterial.mainTexture;
		Assert.Same (gm.weaponNumberTextures[0], Plate ());
		Press (KeyCode.Alpha3);
		Assert.Same (gm.weaponNumberTextures[2], Plate ());
		Press (KeyCode.Alpha2);
		Assert.Same (gm.weaponNumberTextures[1], Plate ());
		// Scrolling up moves from marker 2 to 3, then wraps to 1; scrolling down from 1 wraps back
		// to 3.
		Host.Scroll (.1f);
		Run (1);
		Assert.Same (gm.weaponNumberTextures[2], Plate ());
		Host.Scroll (.1f);
		Run (1);
		Assert.Same (gm.weaponNumberTextures[0], Plate ());
		Host.Scroll (-.1f);
		Run (1);
		Assert.Same (gm.weaponNumberTextures[2], Plate ());
	}

	[Fact]
	public void AimTextTellsWhetherTheMarkerCanBeSet () {
		Put ("Glass", new Vector3 (5, 2, 11.25f), new Vector3 (2, 2, .5f)).tag = "noPoint";
		// The pillar fills x −0.25..0.25, y 0.95..1.45 and z 10.5..12, so the straight segment
		// from the marker at A to B passes through it.
		Put ("Pillar", new Vector3 (0, 1.2f, 11.25f), new Vector3 (.5f, .5f, 1.5f));
		StartLevel1 ();
		Aim (A);
		Assert.Equal ("OK!", AimText);
		Fire (A);
		Press (KeyCode.Alpha2);
		Aim (A + new Vector3 (9, 0, 0));
		Assert.Equal ("too distant", AimText);
		Aim (A + new Vector3 (.3f, 0, 0));
		Assert.Equal ("too narrow", AimText);
		Aim (B);
		Assert.Equal ("obstructed", AimText);
		Aim (new Vector3 (5, 2, 11));
		Assert.Equal ("impossible!", AimText);
		// Aiming up at empty space sets the field but draws no readout.
		Aim (player.position + new Vector3 (0, 100, 1));
		Assert.Equal ("no target", Field<string> ("aimText"));
		Assert.DoesNotContain ("no target", Texts);
	}

	[Fact]
	public void EOnTheNetRemovesAKeptTriangleButNotOneAnotherRestsOn () {
		// onFirst lies only inside the first triangle, and onSecond only inside the second.
		Vector3 onFirst = new Vector3 (-1, 1.4f, 11.5f), onSecond = new Vector3 (2.5f, 2.3f, 11.5f);
		StartLevel1 ();
		FireTriangle (A, B, C);
		Host.Mouse (1);
		Run (1);
		// This triangle's first corner is Inside, which lies on the first kept triangle, so the
		// second rests on it.
		FireTriangle (Inside, new Vector3 (2.5f, 3.5f, 11.5f), new Vector3 (4, 1.8f, 11.5f));
		Host.Mouse (1);
		Run (1);
		Assert.Equal (2, Triangles.Count);
		Aim (onFirst);
		Press (KeyCode.E);
		// The first triangle stays while another rests on it; its two faces plus the second's make
		// 12 vertices.
		Assert.Equal (2, Triangles.Count);
		Assert.Equal (12, Net.vertices.Length);
		Aim (onSecond);
		Press (KeyCode.E);
		Assert.Single (Triangles);
		Assert.Equal (1, Played ("soundTriDelete"));
		Aim (onFirst);
		Press (KeyCode.E);
		Assert.Empty (Triangles);
		Assert.Empty (Net.vertices);
	}

	[Fact]
	public void ALaserReflectsOffTheNetSwitchesAnActivatorAndKillsThePlayer () {
		// The beam runs from (−5, 1.8, 6) to (0, 1.8, 11.3) with direction (5, 0, 5.3). Reflecting
		// off the net at z 11.5 turns it to (5, 0, −5.3), which reaches the switch at (5, 1.8, 6).
		GameObject laser = Scene.Part ("Laser", level1, new Vector3 (-5, 1.8f, 6), Vector3.zero);
		laser.transform.LookAt (new Vector3 (0, 1.8f, 11.3f));
		laser.AddComponent<Laser> ();
		GameObject button = Put ("Switch", new Vector3 (5, 1.8f, 6), new Vector3 (1, 2, 2));
		Light lamp = button.AddComponent<Light> ();
		button.AddComponent<Activator> ().script = lamp;
		StartLevel1 ();
		Assert.False (lamp.enabled);
		FireTriangle (A, B, C);
		Assert.True (lamp.enabled);
		Assert.Equal (1, Played ("soundActivate"));
		// another triangle re-traces the beam, which still hits the switch
		Host.Mouse (1);
		Run (1);
		gm.AddTriangle (new[] { new Vector3 (-8, 1, 11.5f), new Vector3 (-6, 1, 11.5f), new Vector3 (-7, 3, 11.5f) });
		Run (2);
		Assert.True (lamp.enabled);
		// Along the reflected beam, x 2.25 gives z = 11.3 − 2.25 × 1.06 ≈ 8.9, so the player
		// stands in its path.
		player.position = new Vector3 (2.25f, 1, 8.9f);
		Run (1);
		Assert.Equal (1, Played ("soundDie"));
	}

	[Fact]
	public async Task ABeamBetweenTwoFacingNetsEnds () {
		GameObject laser = Scene.Part ("Laser", level1, new Vector3 (0, 1.8f, 8), Vector3.zero);
		laser.transform.LookAt (new Vector3 (0, 1.8f, 12));
		laser.AddComponent<Laser> ();
		StartLevel1 ();
		gm.AddTriangle (new[] { A, B, C });
		// The second net at z 5 faces the first, and the beam starts between them at z 8.
		Vector3 back = new Vector3 (0, 0, -6.5f);
		// Running this on a worker task with a ten-second limit makes a beam trace that never ends
		// fail with a TimeoutException instead of hanging the run.
		await Task.Run (() => gm.AddTriangle (new[] { A + back, B + back, C + back })).WaitAsync (System.TimeSpan.FromSeconds (10));
	}

	[Fact]
	public void ADoorOpensWhenAllItsSwitchesAreOnAndExplodeBlowsItsObjectOnce () {
		GameObject beam = new GameObject ("beam");
		Activator Switch (Behaviour script) {
			Activator a = Put ("Switch", new Vector3 (-5, 1, 8), Vector3.zero).AddComponent<Activator> ();
			a.script = script;
			return a;
		}
		GameObject door = Put ("Door", new Vector3 (0, 1, 8), new Vector3 (2, 2, .2f));
		Activator s1 = Switch (door.AddComponent<Light> ()), s2 = Switch (Put ("Lamp", new Vector3 (-5, 3, 8), Vector3.zero).AddComponent<Light> ());
		door.AddComponent<Door> ().scriptsToBeEnabled = new Behaviour[] { s1.script, s2.script };
		GameObject crate = Put ("Crate", new Vector3 (5, 1, 8), Vector3.zero);
		crate.AddComponent<MeshRenderer> ();
		Activator s3 = Switch (crate.AddComponent<Explode> ());
		StartLevel1 ();
		Assert.True (door.active && crate.active);
		// With only one of the door's two scripts enabled, the door stays.
		s2.ActivateScript (true, beam);
		Run (1);
		Assert.True (door.active);
		s1.ActivateScript (true, beam);
		Run (1);
		Assert.False (door.active);
		s3.ActivateScript (true, beam);
		// Checked with no frame run, so the explosion happens within ActivateScript.
		Assert.False (crate.active);
		Near (crate.transform.position, Spawned.Last (o => o.name == "Explosion").transform.position);
		// After Remove, a second activation plays no further explosion sound.
		s3.Remove ();
		s3.ActivateScript (true, beam);
		Run (1);
		Assert.Equal (1, Played ("soundExplode"));
	}

	[Fact]
	public void AcidAndADeadZoneKillThePlayerAndTheLevelRestarts () {
		GameObject acid = Put ("Acid", new Vector3 (0, 1, 5), new Vector3 (2, 2, 2));
		acid.AddComponent<MeshRenderer> ();
		acid.AddComponent<Acid> ();
		// The cannon sits inside the acid with no launch force, so its balls drop into the acid,
		// yet soundDie stays at 0 until the player enters.
		Balls cannon = Scene.Part ("Cannon", level1, new Vector3 (0, 1, 5), Vector3.zero).AddComponent<Balls> ();
		cannon.frequency = .1f;
		cannon.startforce = 0;
		Put ("Pit", new Vector3 (-6, 1, 6), new Vector3 (2, 2, 2)).AddComponent<Exit> ().isDeadZone = true;
		StartLevel1 ();
		Fire (A);
		GameObject marker = Points[0].projectile;
		Assert.True (Played ("soundCannonShoot") > 0);
		Assert.Equal (0, Played ("soundDie"));
		player.position = new Vector3 (0, 1, 5);
		Run (1);
		Assert.Equal (1, Played ("soundDie"));
		Assert.True (gm.deadTexture.enabled);
		Run (4);
		Near (new Vector3 (0, 1, 0), player.position);
		Assert.False (Points[0].hasPosition);
		// Unity's == treats a destroyed object as null, so this confirms that the restart
		// destroyed the landed marker.
		Assert.True (marker == null);
		player.position = new Vector3 (-6, 1, 6);
		Run (1);
		Assert.Equal (2, Played ("soundDie"));
	}

	[Fact]
	public void TheExitStartsTheNextLevelAndTheLastEndsTheGame () {
		StartLevel1 ();
		// The built scene's exit is at (6, 1, 6).
		player.position = new Vector3 (6, 1, 6);
		Run (5);
		Assert.Equal (1, Played ("soundWin"));
		Assert.Equal ("Level 2", Texts[0]);
		gm.StartLevel (4);
		Run (4);
		Assert.Equal ("Level 5", Texts[0]);
		player.position = new Vector3 (6, 1, 6);
		Run (5);
		Assert.StartsWith ("CONGRATULATIONS", Texts[0]);
		// Finishing the last level unlocks level 5 in the menu.
		Assert.Contains ("Start\nLevel\n5/5", Texts);
	}

	[Fact]
	public void TouchingThePickUpGivesTheWeapon () {
		gm.levels[0].hasWeaponFromStart = false;
		GameObject pickUp = Put ("Gun", new Vector3 (0, 1, 3), new Vector3 (1, 1, 1));
		pickUp.AddComponent<CollectWeapon> ();
		StartLevel1 ();
		Assert.False (gm.playersWeapon.active);
		player.position = new Vector3 (0, 1, 3);
		Run (2);
		Assert.True (gm.playersWeapon.active);
		Assert.False (pickUp.active);
		Assert.Equal (1, Played ("soundCollectWeapon"));
	}

	[Fact]
	public void TheCannonFiresABallEveryFrequencySecondsGoneAfterLifeTime () {
		Balls cannon = Scene.Part ("Cannon", level1, new Vector3 (-5, 1, 3), Vector3.zero).AddComponent<Balls> ();
		cannon.frequency = .5f;
		cannon.lifeTime = .8f;
		StartLevel1 ();
		// Counts the cannon's child rigidbodies, meaning its live balls.
		int Balls () => cannon.GetComponentsInChildren<Rigidbody> ().Length;
		// Consistent with shots at 0.5 s and 1.0 s and a lifetime of 0.8 s. Wait at 0.6 s there is
		// one ball, at 1.1 s two, and at 1.4 s the first has gone (expired at 1.3 s).
		Wait (.6f);
		Assert.Equal (1, Balls ());
		Wait (.5f);
		Assert.Equal (2, Balls ());
		Wait (.3f);
		Assert.Equal (1, Balls ());
		Assert.Equal (2, Played ("soundCannonShoot"));
	}

	[Fact]
	public void ASavePointBecomesTheStartOfTheNextRestart () {
		GameObject save = Put ("Save", new Vector3 (0, 1, 4), new Vector3 (1, 2, 1));
		save.AddComponent<SavePoint> ().newStart = Scene.Part ("Saved", level1, new Vector3 (3, 1, 4), Vector3.zero).transform;
		StartLevel1 ();
		player.position = new Vector3 (0, 1, 4);
		Run (1);
		// Touching the save point hides it; the next restart begins at newStart.
		Assert.False (save.active);
		gm.Die ();
		Run (4);
		Near (new Vector3 (3, 1, 4), player.position);
	}

	[Fact]
	public void MPlaysAndPausesTheMusic () {
		Run (1);
		Press (KeyCode.M);
		Assert.True (gm.audio.isPlaying);
		Assert.Equal (1, Played ("music"));
		Press (KeyCode.M);
		Assert.False (gm.audio.isPlaying);
	}

	[Fact]
	public void RemovingANetTriangleFromTheMiddleKeepsTheOthersVerticesAndIndices () {
		StartLevel1 ();
		gm.AddTriangle (new[] { A, B, C });
		gm.AddTriangle (new[] { A, C, Inside });
		gm.AddTriangle (new[] { B, C, Inside });
		Vector3[] before = Net.vertices;
		// Removes the middle triangle, whose vertices are 6–11.
		gm.DestabilizeTri (1);
		// Vertices 0–5 and 12–17 remain in order, and the indices are renumbered to 0–11.
		Assert.Equal (before.Take (6).Concat (before.Skip (12)), Net.vertices);
		Assert.Equal (Enumerable.Range (0, 12), Net.triangles);
		Assert.Equal (12, Net.normals.Length);
		Assert.Equal (12, Net.uv.Length);
	}

	[Fact]
	public void APendingTriangleIsDroppedWhenItsMarkerIsFiredAgain () {
		StartLevel1 ();
		FireTriangle (A, B, C);
		Assert.Equal (6, Net.vertices.Length);
		Press (KeyCode.Alpha1);
		// Firing marker 1 again without aiming clears it, along with the triangle still pending.
		Host.Mouse (0);
		Run (1);
		Assert.Empty (Net.vertices);
		Assert.False (Points[0].hasPosition);
		Assert.False (Field<bool> ("currentHasTri"));
	}

	[Fact]
	public void DieAndReachedExitDoNothingWhileALevelStarts () {
		StartLevel1 ();
		// Die and ReachedExit come right after StartLevel, in the same frame.
		gm.StartLevel (0);
		gm.Die ();
		gm.ReachedExit ();
		Run (4);
		Assert.Equal (0, Played ("soundDie") + Played ("soundWin"));
		Assert.False (gm.deadTexture.enabled);
		Assert.Equal ("Level 1", Texts[0]);
	}

	[Fact]
	public void AnActivatorIgnoresTheOtherKindAndTurnsOffWhenItsSourceIsGoneUnlessActivatedOnce () {
		Activator Switch (bool byLaser, bool once) {
			GameObject go = Put ("Switch", new Vector3 (-5, 1, 8), Vector3.zero);
			Activator a = go.AddComponent<Activator> ();
			a.script = go.AddComponent<Light> ();
			a.byLaser = byLaser;
			a.activateOnce = once;
			return a;
		}
		Activator byLaser = Switch (true, false), byBall = Switch (false, false), once = Switch (true, true);
		StartLevel1 ();
		GameObject beam = new GameObject ("beam");
		// Each switch ignores the kind of activation it is not set for, so neither lights.
		byLaser.ActivateScript (false, beam);
		byBall.ActivateScript (true, beam);
		Assert.False (byLaser.script.enabled || byBall.script.enabled);
		byLaser.ActivateScript (true, beam);
		once.ActivateScript (true, beam);
		// Once its beam object is destroyed, an ordinary laser switch turns off, but one set to
		// activate once stays on.
		Object.Destroy (beam);
		Run (2);
		Assert.False (byLaser.script.enabled);
		Assert.True (once.script.enabled);
	}
}
