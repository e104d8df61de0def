using System.Reflection;
using UnityEngine;

// The engine scene's part, in blank placeholders: the GameMgr object with its fields filled, the
// player, the templates and five plain levels. The start program and the tests build the game here.
public static class Scene {
	// Fills GameMgr's fields, then wakes it; the levels stay inactive until one starts.
	public static GameMgr Build () {
		GameObject root = new GameObject ("GameMgr");
		root.active = false;
		root.AddComponent<AudioSource> ().clip = new AudioClip { name = "music" };
		GameMgr gm = root.AddComponent<GameMgr> ();
		foreach (FieldInfo f in typeof (GameMgr).GetFields ()) {
			if (f.FieldType == typeof (AudioClip))
				f.SetValue (gm, new AudioClip { name = f.Name });
			else if (f.FieldType == typeof (GUIStyle))
				f.SetValue (gm, new GUIStyle ());
		}
		for (int i = 0; i < 3; i++)
			gm.weaponNumberTextures[i] = new Texture2D { name = "number" + (i + 1) };

		gm.player = Box ("Player", null, new Vector3 (0, 1, 0), new Vector3 (.8f, 1.8f, .8f));
		gm.player.layer = LayerMask.NameToLayer ("Player");
		gm.player.AddComponent<MouseLook> ();
		GameObject cam = Part ("Camera", gm.player.transform, new Vector3 (0, 1.6f, 0), Vector3.zero);
		gm.mainCam = cam.AddComponent<Camera> ();
		gm.playersWeapon = Part ("Weapon", cam.transform, new Vector3 (0, 1.6f, 0), Vector3.zero);
		gm.muzzle = Part ("Muzzle", gm.playersWeapon.transform, new Vector3 (0, 1.6f, .35f), Vector3.zero).transform;
		gm.weaponNumberPlate = Part ("NumberPlate", gm.playersWeapon.transform, new Vector3 (0, 1.5f, .2f), Vector3.zero).AddComponent<MeshRenderer> ();
		gm.weaponNumberPlate.sharedMaterial = new Material ();

		gm.aim = Part ("Aim", null, Vector3.zero, new Vector3 (.3f, .3f, .3f));
		gm.aim.AddComponent<MeshRenderer> ();
		gm.deadTexture = Part ("DeadScreen", null, Vector3.zero, Vector3.zero).AddComponent<GUITexture> ();
		gm.deadTexture.enabled = false;

		gm.projectile = Part ("Projectile", null, Vector3.zero, new Vector3 (.3f, .3f, .3f));
		gm.projectile.AddComponent<MeshRenderer> ();
		gm.projectile.AddComponent<Light> ().enabled = false;
		gm.thickLine = Part ("ThickLine", null, Vector3.zero, new Vector3 (.05f, .05f, 1));
		gm.ball = Box ("Ball", null, Vector3.zero, new Vector3 (.5f, .5f, .5f));
		gm.ball.AddComponent<Rigidbody> ();
		gm.laserStart = Part ("LaserStart", null, Vector3.zero, Vector3.zero);
		gm.laserStart.AddComponent<ParticleEmitter> ();
		gm.laserEnd = Part ("LaserEnd", null, Vector3.zero, Vector3.zero);
		gm.laserEnd.AddComponent<ParticleEmitter> ();
		gm.explosion = Part ("Explosion", null, Vector3.zero, Vector3.zero).AddComponent<ParticleEmitter> ();
		gm.laserMaterial = new Material ();
		gm.netMaterial = new Material ();

		// each level: a start, a floor, a wall facing the start (its face at z 11.5) and an exit to the right
		gm.levels = new Level[5];
		for (int i = 0; i < 5; i++) {
			GameObject level = new GameObject ("Level " + (i + 1));
			level.active = false;
			gm.levels[i] = level.AddComponent<Level> ();
			gm.levels[i].start = Part ("Start", level.transform, new Vector3 (0, 1, 0), Vector3.zero).transform;
			Box ("Floor", level.transform, new Vector3 (0, -.5f, 6), new Vector3 (20, 1, 20));
			Box ("Wall", level.transform, new Vector3 (0, 3, 12), new Vector3 (20, 6, 1));
			Box ("Exit", level.transform, new Vector3 (6, 1, 6), new Vector3 (2, 2, 2)).AddComponent<Exit> ();
		}
		root.active = true;
		return gm;
	}

	// an empty object at a world position under parent; a zero size keeps the unit scale
	public static GameObject Part (string name, Transform parent, Vector3 position, Vector3 size) {
		GameObject go = new GameObject (name);
		go.transform.parent = parent;
		go.transform.position = position;
		if (size.magnitude > 0)
			go.transform.localScale = size;
		return go;
	}

	// the same with a box collider of its size
	public static GameObject Box (string name, Transform parent, Vector3 position, Vector3 size) {
		GameObject go = Part (name, parent, position, size);
		go.AddComponent<BoxCollider> ();
		return go;
	}
}
