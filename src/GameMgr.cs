/*
 * Runs a level-based game in which the player fires projectiles that become the three numbered
 * corners of a triangle. Once all three corners are placed, a double-sided triangle is appended to
 * one shared "net" mesh, and the net's MeshCollider is reassigned so it picks up the change.
 * Update checks aiming and input, OnGUI draws the menu or the in-level labels, and StartLevel
 * rebuilds all per-level state over several frames. The mesh holds six vertices and six indices
 * per triangle, stored in list order. So block n is vertices n*6 to n*6+5, and the uncommitted
 * triangle is always block triangles.Count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameMgr : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. If several managers exist, the last one to wake wins.
	/// </summary>
	public static GameMgr i;
	
	public float lineDistanceMax = 8;
	public float lineDistanceMin = .75f;
	public Texture2D[] weaponNumberTextures = new Texture2D[3];
	/// <summary>
	/// Set in Start from the projectile template's renderer bounds. It is the sphere-cast radius
	/// and the offset of the aim marker from the surface it hits.
	/// </summary>
	[System.NonSerialized]
	public float projectileRadius = 1;
	
	/// <summary>
	/// The two corners that are not selected. SetCurrentTriPointIndex keeps these in step, and
	/// Update measures distances and obstructions against them.
	/// </summary>
	private int otherTriPointIndex1 = 1;
	private int otherTriPointIndex2 = 2;
	
	private string aimText = string.Empty;
	private bool mainMenu;
	private bool end;
	
	public GameObject player;
	public GameObject playersWeapon;
	public Camera mainCam;
	public GameObject aim;
	public GameObject projectile;
	public GameObject thickLine;
	public GameObject ball;
	public GameObject laserStart, laserEnd;
	public Transform muzzle;
	public ParticleEmitter explosion;
	public Material laserMaterial;
	public GUITexture deadTexture;
	public Renderer weaponNumberPlate;
	
	[System.NonSerialized]
	public int playerLayer;
	[System.NonSerialized]
	public int netLayer;
	/// <summary>
	/// Holds every layer bit except the net's and except bit 31. See the subtraction in Awake.
	/// </summary>
	private int netLayerInverse;
	[System.NonSerialized]
	public int playerLayerInverse;
	
	private bool playerHasWeapon;
	
	public Material netMaterial;
	private Mesh netMesh;
	private GameObject net;
	private MeshFilter netFilter;
	private MeshCollider netCollider;
	
	private Transform trisAndLines;
	
	/// <summary>
	/// Exactly three entries, matching the corner numbers 1 to 3 shown on screen. The array is
	/// replaced on each level start and each NextTri, so committed corners are no longer touched by
	/// RemoveAll.
	/// </summary>
	private TriPoint[] triPoints;
	
	private int currentTriPointIndex;
	/// <summary>
	/// True once all three corners are enabled and their mesh block has been appended, but before
	/// NextTri commits it.
	/// </summary>
	private bool currentHasTri;
	
	[System.NonSerialized]
	public int currentLevelIndex = -1;
	public Level[] levels;
	
	public AudioClip soundActivate;
	public AudioClip soundProjectileSet;
	public AudioClip soundProjectileMiss;
	public AudioClip soundDie;
	public AudioClip soundWin;
	public AudioClip soundCollectWeapon;
	public AudioClip soundCannonShoot;
	public AudioClip soundExplode;
	public AudioClip soundTriPerm;
	public AudioClip soundTriDelete;
	
	public GUIStyle labelStyle;
	public GUIStyle buttonStyle;
	public GUIStyle pointStyle;
	public GUIStyle aimStyle;
	
	private GUIStyle[] pointStyles = new GUIStyle[3];
	private GUIStyle[] pointStyleShadows = new GUIStyle[3];
	private GUIStyle aimStyleShadow;
	
	
	private void Awake()
	{
		i = this;
		
		playerLayer = 1 << LayerMask.NameToLayer("Player");
		netLayer = 1 << LayerMask.NameToLayer("Net");
		
		// Subtracting a single bit from Int32.MaxValue clears that bit and bit 31. For example,
		// layer 8 gives 256, so the mask hits every layer but 8 and 31.
		playerLayerInverse = System.Int32.MaxValue - playerLayer;
		netLayerInverse = System.Int32.MaxValue - netLayer;
		
		foreach (Level l in levels)
		{
			// Every level starts inactive. StartLevelCR activates one at a time.
			l.gameObject.SetActiveRecursively(false);
		}
	}
	
	private List<Triangle> triangles;
	
	void Start()
	{
		useGUILayout = false;
		
		pointStyles[0] = new GUIStyle(pointStyle);
		pointStyles[1] = new GUIStyle(pointStyle);
		pointStyles[2] = new GUIStyle(pointStyle);
		
		pointStyleShadows[0] = new GUIStyle(pointStyle);
		pointStyleShadows[0].normal.textColor = Color.black;
		pointStyleShadows[1] = new GUIStyle(pointStyleShadows[0]);
		pointStyleShadows[2] = new GUIStyle(pointStyleShadows[0]);
		
		aimStyleShadow = new GUIStyle(aimStyle);
		aimStyleShadow.normal.textColor = Color.black;

		
		aim.SetActiveRecursively(false);
		
		// Read before the template is deactivated on the next line.
		projectileRadius = projectile.renderer.bounds.extents.x;
		
		projectile.SetActiveRecursively(false);
		thickLine.SetActiveRecursively(false);
		ball.SetActiveRecursively(false);
		laserStart.SetActiveRecursively(false);
		laserEnd.SetActiveRecursively(false);
		explosion.gameObject.SetActiveRecursively(false);
		aim.layer = LayerMask.NameToLayer("Ignore Raycast");
		
		net = new GameObject("Net");
		net.layer = LayerMask.NameToLayer("Net");
		netFilter = net.AddComponent<MeshFilter>();
		
		net.AddComponent<MeshRenderer>().material = netMaterial;
		
		netCollider = net.AddComponent<MeshCollider>();
		
		netMesh = new Mesh();
		netMesh.name = "Mesh Of Net";
		netFilter.sharedMesh = netMesh;
		// The filter and the collider share this one mesh. The collider must be nulled and
		// reassigned after each edit to see the new geometry.
		netCollider.sharedMesh = netMesh;
		
		SetMainMenu(true);
	}
	
	[System.NonSerialized]
	public bool starting;
	/// <summary>
	/// Writes "level"+index so MainMenuGUI shows that level's button. Index -1 skips this and
	/// returns to the menu. The starting flag makes ReachedExit and Die ignore calls while loading.
	/// </summary>
	public void StartLevel(int index)
	{
		if (index >= 0 && index < 5)
			PlayerPrefs.SetInt("level" + index, 1);
		
		starting = true;
		StartCoroutine(StartLevelCR(index));
	}
	
	/// <summary>
	/// Each yield puts the next phase on a later frame. The phases are: place the player, tear down
	/// the old level, reset the net and corners, then activate the new level. The "&lt; 5" checks
	/// assume levels has at least five entries.
	/// </summary>
	IEnumerator StartLevelCR(int index)
	{
		if (index >= 0 && index < 5)
		{
			player.transform.position = levels[index].start.transform.position;
			player.transform.rotation = levels[index].start.transform.rotation;
			
			GiveWeapon(levels[index].hasWeaponFromStart);
		}
		
		yield return null;
		
		if (currentLevelIndex >= 0)
		{
			levels[currentLevelIndex].Reset();
			levels[currentLevelIndex].gameObject.SetActiveRecursively(false);
		}
		
		yield return null;
		
		triangles = new List<Triangle>();
		
		netMesh.Clear();
		// The collider is detached so it no longer collides with the old net.
		netCollider.sharedMesh = null;
		
		triPoints = new TriPoint[]{new TriPoint(), new TriPoint(), new TriPoint()};
		currentHasTri = false;
		
		// Resets the selection to corner 1 and updates the weapon's number texture.
		SetCurrentTriPointIndex(0);
		
		// Destroying the container also destroys every projectile and line parented to it in the
		// previous level.
		if (trisAndLines != null)
			Destroy(trisAndLines.gameObject);
		trisAndLines = new GameObject("_PEWPEWPEW TSCHAK DODOOOM").transform;
		
		yield return null;
		
		if (index >= 0 && index < 5)
		{
			levels[index].gameObject.SetActiveRecursively(true);
			levels[index].Init();
		}
		
		currentLevelIndex = index;
		starting = false;
		
		if (currentLevelIndex < 0)
			SetMainMenu(true);
	}
	
	public void GiveWeapon(bool give)
	{
		playerHasWeapon = give;
		
		playersWeapon.SetActiveRecursively(playerHasWeapon);
	}
	
	/// <summary>
	/// Commits the pending triangle. collideActive lists triangles its corners rest on, and each of
	/// those gains this one in collidePassive, which blocks their deletion. The lights are removed
	/// from committed corners.
	/// </summary>
	private void NextTri()
	{
		if (currentHasTri)
		{
			Triangle newTri = new Triangle();
			newTri.index = triangles.Count;
			for (int i = 0; i < 3; i++)
			{
				newTri.points[i] = triPoints[i].projectile;
				
				if (triPoints[i].collidingWith != null)
				{
					newTri.collideActive.Add(triPoints[i].collidingWith);
					triPoints[i].collidingWith.collidePassive.Add(newTri);
				}
			}
			
			newTri.lines[0] = triPoints[0].line1;
			newTri.lines[1] = triPoints[0].line2;
			
			// The third edge is whichever of corner 1's lines is not one of corner 0's. For
			// example, corner 0 holds A (0-1) and B (0-2), and corner 1 holds A and C, so C is
			// chosen.
			if (triPoints[1].line1 != triPoints[0].line1 && triPoints[1].line1 != triPoints[0].line2)
				newTri.lines[2] = triPoints[1].line1;
			else
				newTri.lines[2] = triPoints[1].line2;
			
			triangles.Add(newTri);
			
			Destroy(triPoints[0].projectile.light);
			Destroy(triPoints[1].projectile.light);
			Destroy(triPoints[2].projectile.light);
			
			audio.PlayOneShot(soundTriPerm, .7f);
		}
		
		triPoints = new TriPoint[]{new TriPoint(), new TriPoint(), new TriPoint()};
		currentHasTri = false;
	}
	
	private bool weaponNotObstructed;
	
	/// <summary>
	/// timeScale 0 freezes time-based motion while the menu is open. Mouse look is disabled so the
	/// camera stays still. Update locks the cursor again once the menu is closed.
	/// </summary>
	public void SetMainMenu(bool menu)
	{
		mainMenu = menu;
		if (menu)
		{
			if (currentLevelIndex < 0)
				playersWeapon.SetActiveRecursively(false);
			Screen.lockCursor = false;
			
			Time.timeScale = 0;
			
			foreach (MouseLook ml in player.GetComponentsInChildren<MouseLook>())
				ml.enabled = false;
		}
		else
		{
			Time.timeScale = 1;
			
			foreach (MouseLook ml in player.GetComponentsInChildren<MouseLook>())
				ml.enabled = true;
		}
	}
	
	private void MainMenuGUI()
	{
		if (end)
		{
			GUI.Label(new Rect(10, 10, Screen.width - 20, 300), "CONGRATULATIONS, YOU MADE IT! This was >TRI< from Placeholder Studio - visit us on www.studio.example!", labelStyle);
		}
		else
		{
			GUI.Label(new Rect(10, 10, Screen.width - 20, 300), ">TRI< - Made For Ludum Dare #20", labelStyle);
		}
		
		// Level 1 is always available. The others appear after StartLevel has saved their key. The
		// buttons are 90 wide and spaced every 100 px in a strip centred on the screen. For a
		// width of 800, button 0 sits at x=155 and button 4 at x=555.
		for (int i = 0; i < 5; i++)
		{
			if (i == 0 || PlayerPrefs.GetInt("level" + i, 0) != 0)
			{
				if (GUI.Button(new Rect(Screen.width / 2 - 250 + i * 100 + 5, (Screen.height - 50) / 2 - 60, 90, 90), "Start\nLevel\n" + (i+1) + "/5", buttonStyle))
				{
					SetMainMenu(false);
					StartLevel(i);
				}
			}
		}
		
		// Only offered while a level is loaded, since there is nothing to return to otherwise.
		if (currentLevelIndex >= 0)
			if (GUI.Button(new Rect((Screen.width - 200) / 2, 40 + (Screen.height - 40) / 2, 200, 40), "Back to Game!", buttonStyle))
		{
				SetMainMenu(false);
		}
		
		if (GUI.Button(new Rect((Screen.width - 200) / 2, 95 + (Screen.height - 40) / 2, 200, 40), "EXIT", buttonStyle))
			Application.Quit();
	}
	
	private void Update()
	{
		// M pauses or resumes this object's AudioSource.
		if (Input.GetKeyDown(KeyCode.M))
		{
			if (!audio.isPlaying)
				audio.Play();
			else
				audio.Pause();
		}
		
		if (currentLevelIndex >= 0)
		{
			// Escape and F1 toggle the menu only inside a level. On the title screen, the menu
			// closes only by starting a level.
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.F1))
			{
				SetMainMenu(!mainMenu);
			}
		}
		
		if (mainMenu)
			return;
		
		
		Screen.lockCursor = true;
		
		if (deadTexture.enabled)
		{
			// Alpha drops by 0.5 per second. Die starts it at 0.5, so the overlay disappears after
			// about one second.
			deadTexture.color = new Color(.5f, .5f, .5f, deadTexture.color.a - Time.deltaTime * .5f);
			if (deadTexture.color.a <= 0)
				deadTexture.enabled = false;
		}
		
		if (playerHasWeapon && Input.GetMouseButtonDown(0))
			Shoot();
		
		// A right click commits a finished triangle, so the next three shots start a new one.
		if (playerHasWeapon && Input.GetMouseButtonDown(1) && currentHasTri)
			NextTri();
		
		if (Input.GetKeyDown(KeyCode.Alpha1))
			SetCurrentTriPointIndex(0);
		if (Input.GetKeyDown(KeyCode.Alpha2))
			SetCurrentTriPointIndex(1);
		if (Input.GetKeyDown(KeyCode.Alpha3))
			SetCurrentTriPointIndex(2);
		if (Input.GetAxis("Mouse ScrollWheel") != 0)
		{
			// The scroll delta is scaled by 10 and truncated. A delta of 0.1 moves one corner, and
			// anything under 0.1 moves none. The loops below wrap into 0 to 2. For example, corner
			// 0 with -0.1 gives -1, which wraps to 2.
			int next = currentTriPointIndex + (int)(Input.GetAxis("Mouse ScrollWheel") * 10);
			
			while (next < 0)
				next += 3;
			
			while (next > 2)
				next -= 3;
			
			SetCurrentTriPointIndex(next);
		}
		
		// The weapon counts as blocked if anything outside the player layer lies between the
		// camera and the muzzle. Shoot refuses to fire while this is false.
		weaponNotObstructed = !Physics.Raycast(mainCam.transform.position, (muzzle.position - mainCam.transform.position).normalized, (muzzle.position - mainCam.transform.position).magnitude, playerLayerInverse);
		
		RaycastHit hit;
		// The sphere cast predicts where a shot would stop. The marker is placed at the hit point,
		// pushed out by the radius along the normal.
		if (playerHasWeapon && weaponNotObstructed && Physics.SphereCast(muzzle.position, projectileRadius, muzzle.forward, out hit))
		{
			bool ok = false;
			
			Vector3 newPos = hit.point + hit.normal * projectileRadius;
			
			aim.SetActiveRecursively(true);
			aim.transform.position = newPos;
			
			if (hit.collider.tag == "noPoint")
			{
				aimText = "impossible!";
			}
			else
			{
				// Corners without a position count as distance 2. With the default limits of 0.75
				// and 8, that passes both checks.
				float d1 = triPoints[otherTriPointIndex1].hasPosition ? Vector3.Distance(newPos, triPoints[otherTriPointIndex1].pos) : 2;
				float d2 = triPoints[otherTriPointIndex2].hasPosition ? Vector3.Distance(newPos, triPoints[otherTriPointIndex2].pos) : 2;
				
				if (d1 > lineDistanceMax || d2 > lineDistanceMax)
				{
					aimText = "too distant";
				}
				else if (d1 < lineDistanceMin || d2 < lineDistanceMin)
				{
					aimText = "too narrow";
				}
				else
				{
					// These raycasts ignore the net layer, so a new edge may pass through existing
					// triangles.
					if (triPoints[otherTriPointIndex1].hasPosition && Physics.Raycast(newPos, (triPoints[otherTriPointIndex1].pos - newPos).normalized, d1, netLayerInverse))
						aimText = "obstructed";
					else if (triPoints[otherTriPointIndex2].hasPosition && Physics.Raycast(newPos, (triPoints[otherTriPointIndex2].pos - newPos).normalized, d2, netLayerInverse))
						aimText = "obstructed";
					else
					{
						aimText = "OK!";
						ok = true;
					}
				}
			}
			
			// GUIStyleState is a class, so setting this colour tints aimStyle itself.
			GUIStyleState state = aimStyle.normal;
			Color c = ok ? Color.green : Color.red;
			aim.renderer.material.color = c;
			state.textColor = c;
			
			// Each net triangle adds two mesh triangles, front and back. Dividing by 2 gives the
			// block index. For example, triangleIndex 5 maps to triangle 2.
			if (Input.GetKeyDown(KeyCode.E) && hit.collider.gameObject == net)
				DestroyCompleteTri(hit.triangleIndex / 2);
		}
		else
		{
			aim.SetActiveRecursively(false);
			aimText = "no target";
			// cannot use gun here
		}
	}
	
	void OnGUI()
	{
		if (mainMenu)
		{
			MainMenuGUI();
			return;
		}
		
		if (currentLevelIndex < 0)
			return;
		
		GUI.Label(new Rect(10, 10, 480, 100), "Level " + (currentLevelIndex + 1), labelStyle);
		
		if (playerHasWeapon && aim != null && aim.active)
		{
			Vector3 aimPos = aim.transform.position;
			// The font shrinks by one point per world unit of distance from the camera, clamped at
			// 1. Screen y is flipped because screen points start bottom-left while GUI starts
			// top-left.
			int fontSize = (int)(32 - Vector3.Distance(mainCam.transform.position, aimPos));
			aimStyle.fontSize = aimStyleShadow.fontSize = fontSize < 1 ? 1 : fontSize;
			
			Vector3 aimPoint = mainCam.WorldToScreenPoint(aimPos);
			float gx = aimPoint.x;
			float gy = Screen.height - aimPoint.y + (aimStyle.fontSize * 1.5f);
			
			// Four black copies offset by 2 px form an outline under the coloured text.
			GUI.Label(new Rect(gx - 2, gy - 2, 0, 0), aimText, aimStyleShadow);
			GUI.Label(new Rect(gx + 2, gy - 2, 0, 0), aimText, aimStyleShadow);
			GUI.Label(new Rect(gx + 2, gy + 2, 0, 0), aimText, aimStyleShadow);
			GUI.Label(new Rect(gx - 2, gy + 2, 0, 0), aimText, aimStyleShadow);
			GUI.Label(new Rect(gx, gy, 0, 0), aimText, aimStyle);
		}
		
		if (playerHasWeapon)
		{
			for (int i = 0; i < 3; i ++)
			{
				if (triPoints[i].hasPosition)
				{
					Vector3 screenPoint = mainCam.WorldToScreenPoint(triPoints[i].pos);
					if (screenPoint.z < 0) // behind cam
						continue;
					
					// Starts from 40 and is placed above the corner, while the aim label goes
					// below its point.
					int fontSize = (int)(40 - Vector3.Distance(mainCam.transform.position, triPoints[i].pos));
					fontSize = fontSize < 1 ? 1 : fontSize;
					pointStyleShadows[i].fontSize = pointStyles[i].fontSize = fontSize;
					
					
					float x = screenPoint.x;
					float y = Screen.height - screenPoint.y - (pointStyles[i].fontSize * 1.5f);
					string text = (i + 1).ToString();
					GUI.Label(new Rect(x - 2, y - 2, 0, 0), text, pointStyleShadows[i]);
					GUI.Label(new Rect(x + 2, y - 2, 0, 0), text, pointStyleShadows[i]);
					GUI.Label(new Rect(x + 2, y + 2, 0, 0), text, pointStyleShadows[i]);
					GUI.Label(new Rect(x - 2, y + 2, 0, 0), text, pointStyleShadows[i]);
					GUI.Label(new Rect(x, y, 0, 0), text, pointStyles[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Expects 0 to 2. weaponNumberTextures has three entries, and any other value falls into the
	/// last branch.
	/// </summary>
	private void SetCurrentTriPointIndex(int i)
	{
		currentTriPointIndex = i;
		weaponNumberPlate.sharedMaterial.mainTexture = weaponNumberTextures[i];
		
		if (i == 0)
		{
			otherTriPointIndex1 = 1;
			otherTriPointIndex2 = 2;
		}
		else if (i == 1)
		{
			otherTriPointIndex1 = 0;
			otherTriPointIndex2 = 2;
		}
		else
		{
			otherTriPointIndex1 = 0;
			otherTriPointIndex2 = 1;
		}
	}
	
	/// <summary>
	/// Firing a corner again clears that corner's old projectile through RemoveAll. If a triangle
	/// was pending, it is no longer complete, so its mesh block at triangles.Count is removed.
	/// </summary>
	private void Shoot()
	{
		if (!weaponNotObstructed)
			return;
		
		triPoints[currentTriPointIndex].RemoveAll();
		
		if (currentHasTri)
		{
			DestabilizeTri(triangles.Count);
			currentHasTri = false;
		}
		
		GameObject go = (GameObject) Instantiate(projectile);
		go.name = "PEW PEW PEW";
		go.transform.position = muzzle.position;
		go.transform.rotation = muzzle.rotation;
		go.transform.parent = trisAndLines;
		
		Projectile p = go.AddComponent<Projectile>();
		// The projectile carries its corner index.
		p.index = currentTriPointIndex;
		p.speed = 20;
		
		triPoints[currentTriPointIndex].projectile = go;
	}
	
	/// <summary>
	/// Records where corner index landed. triIndex names the committed triangle it rests on, and a
	/// negative value means none. Lines are tried to every other placed corner. Once all three
	/// corners are enabled, the mesh block is appended.
	/// </summary>
	public void AddTriPoint(int index, Vector3 v, int triIndex)
	{
		triPoints[index].SetPosition(v);
		
		if (triIndex >= 0)
			triPoints[index].collidingWith = triangles[triIndex];
		
		if (index != 0 && triPoints[0].hasPosition)
			AddThickLine(triPoints[index], triPoints[0]);
		
		if (index != 1 && triPoints[1].hasPosition)
			AddThickLine(triPoints[index], triPoints[1]);
		
		if (index != 2 && triPoints[2].hasPosition)
			AddThickLine(triPoints[index], triPoints[2]);
		
		if (triPoints[0].enabled && triPoints[1].enabled && triPoints[2].enabled)
		{
			currentHasTri = true;
			AddTriangle(new Vector3[]{triPoints[0].pos, triPoints[1].pos, triPoints[2].pos});
		}
	}
	
	/// <summary>
	/// Returns false and makes no line if non-net geometry lies between the corners or the length
	/// is outside lineDistanceMin to lineDistanceMax. Otherwise it stretches the template's z scale
	/// to the length and turns its z axis toward t1.
	/// </summary>
	public bool AddThickLine(TriPoint t1, TriPoint t2)
	{
		Vector3 diff = t1.pos - t2.pos;
		if (Physics.Raycast(t2.pos, diff.normalized, diff.magnitude, netLayerInverse))
			return false;
		
		float distance = Vector3.Distance(t1.pos, t2.pos);
		if (distance > lineDistanceMax || distance < lineDistanceMin)
			return false;
		
		GameObject newLine = (GameObject) Instantiate(thickLine);
		newLine.name = "DODOOOM";
		newLine.transform.position = t2.pos;
		newLine.transform.localScale = new Vector3(thickLine.transform.localScale.x, thickLine.transform.localScale.y, diff.magnitude);
		newLine.transform.LookAt(t1.pos);
		newLine.transform.parent = trisAndLines;
		
		t1.SetLine(newLine);
		t2.SetLine(newLine);
		
		return true;
	}

	/// <summary>
	/// Rebuilds each mesh array by copying it and appending six vertices. The front three sit 0.05
	/// along the normal. The back three sit 0.05 against it with the winding reversed (0,2,1), so
	/// both faces point outward.
	/// </summary>
	public void AddTriangle(Vector3[] vs)
	{
		if (vs == null || vs.Length != 3)
			return;
		
		netCollider.sharedMesh = null;
		
		Vector3 normal = new Plane(vs[0], vs[1], vs[2]).normal;
		Vector3 invNormal = -normal;

		// vector
		List<Vector3> vertex = new List<Vector3>(netMesh.vertices.Length );
		foreach(Vector3 vv in netMesh.vertices )
			vertex.Add(vv);

        Vector3 offsetNormal = normal * .05f;
		vertex.Add(vs[0] + offsetNormal);
		vertex.Add(vs[1] + offsetNormal);
		vertex.Add(vs[2] + offsetNormal);

		vertex.Add(vs[0] - offsetNormal);
		vertex.Add(vs[2] - offsetNormal);
		vertex.Add(vs[1] - offsetNormal);

		//normals
		List<Vector3> normals = new List<Vector3>(netMesh.normals.Length );
		foreach(Vector3 vv in netMesh.normals )
			normals.Add(vv);

		normals.Add(normal);
		normals.Add(normal);
		normals.Add(normal);
		
		normals.Add(invNormal);
		normals.Add(invNormal);
		normals.Add(invNormal);

		// uv
		List<Vector2> uv = new List<Vector2>(netMesh.uv.Length);
		foreach(Vector2 vv in netMesh.uv )
			uv.Add(vv);

		// Rotates the triangle flat into the XZ plane, so UVs are in world units with corner 0 at
		// the origin.
		Quaternion q = Quaternion.FromToRotation(normal, Vector3.up);  
		Vector3 edge1 = q * (vs[1] - vs[0]); 
		Vector3 edge2 = q * (vs[2] - vs[0]); 
		uv.Add(new Vector2(0, 0));
		uv.Add(new Vector2(edge1.x, edge1.z));
		uv.Add(new Vector2(edge2.x, edge2.z));

		uv.Add(new Vector2(0, 0));
		uv.Add(new Vector2(edge2.x, edge2.z));
		uv.Add(new Vector2(edge1.x, edge1.z));

		// triangles
		int offset = netMesh.triangles.Length;
		List<int> tri = new List<int>(offset );
		foreach(int vv in netMesh.triangles )
			tri.Add(vv);

		tri.Add(offset + 0);
		tri.Add(offset + 1);
		tri.Add(offset + 2);
		
		tri.Add(offset + 3);
		tri.Add(offset + 4);
		tri.Add(offset + 5);

		netMesh.vertices = vertex.ToArray();
		netMesh.normals = normals.ToArray();
		netMesh.uv = uv.ToArray();
		netMesh.triangles = tri.ToArray();

		netMesh.RecalculateBounds();
		
		netCollider.sharedMesh = netMesh;
		
		// UpdateLasers runs after the collider is reattached.
		levels[currentLevelIndex].UpdateLasers();
	}
	
	/// <summary>
	/// Removes mesh block index. If only one block exists, the mesh is simply cleared, whatever
	/// index is. Indices after the block drop by 6, and the same before/after bounds apply to the
	/// index array because index and vertex counts match.
	/// </summary>
	public void DestabilizeTri(int index)
	{
		netCollider.sharedMesh = null;
		
		if (netMesh.vertices.Length == 6)
		{
			netMesh.Clear();
			levels[currentLevelIndex].UpdateLasers();
			return;
		}
		
		int before = index * 6;
		int after = (index + 1) * 6;
		
		List<Vector3> vertex = new List<Vector3>(netMesh.vertices.Length );
		for( int i = 0; i < netMesh.vertices.Length; i++ )
			if (i < before || i >= after)
				vertex.Add(netMesh.vertices[i]);

		List<Vector3> normals = new List<Vector3>(netMesh.normals.Length );
		for( int i = 0; i < netMesh.normals.Length; i++ )
			if (i < before || i >= after)
				normals.Add(netMesh.normals[i]);

		List<Vector2> uv = new List<Vector2>(netMesh.uv.Length);
		for( int i = 0; i < netMesh.uv.Length; i++ )
			if (i < before || i >= after)
				uv.Add(netMesh.uv[i]);

		// triangles
		List<int> tri = new List<int>(netMesh.triangles.Length);
		for( int i = 0; i < netMesh.triangles.Length; i++ )
		{
			if (i < before)
				tri.Add(netMesh.triangles[i]);
			else if (i >= after)
				tri.Add(netMesh.triangles[i] - 6);
		}

		// Triangles are assigned before the shorter vertex array, so no index points past it.
		netMesh.triangles = tri.ToArray();
		netMesh.vertices = vertex.ToArray();
		netMesh.normals = normals.ToArray();
		netMesh.uv = uv.ToArray();
		
		netMesh.RecalculateBounds();
		
		netCollider.sharedMesh = netMesh;
		
		levels[currentLevelIndex].UpdateLasers();
	}
	
	/// <summary>
	/// Refuses if other triangles rest on this one or a current corner rests on it. Otherwise it
	/// destroys the corners and lines, unlinks it from the triangles it rested on, and removes its
	/// mesh block. Index equal to Count means the pending triangle, which is cleared instead.
	/// </summary>
	public void DestroyCompleteTri(int index)
	{
		if (index < triangles.Count)
		{
			Triangle t = triangles[index];
			
			
			if (t.collidePassive.Count > 0 || triPoints[0].collidingWith == t || triPoints[1].collidingWith == t || triPoints[2].collidingWith == t)
				return;
			
			for (int i = 0; i < 3; i++)
				Destroy(t.points[i]);
			
			Destroy(t.lines[0]);
			Destroy(t.lines[1]);
			Destroy(t.lines[2]);
			
			// Starting at index, including t before it is removed, each stored index is lowered by
			// one.
			for (int i = index; i < triangles.Count; i++)
				triangles[i].index--;
			
			foreach (Triangle ti in t.collideActive)
				ti.collidePassive.Remove(t);
			t.collideActive.Clear();
			
			triangles.Remove(t);
			audio.PlayOneShot(soundTriDelete, 0.8f);
		}
		else if (index == triangles.Count)
		{
			triPoints[0].RemoveAll();
			triPoints[1].RemoveAll();
			triPoints[2].RemoveAll();
			
			audio.PlayOneShot(soundTriDelete, .4f);
			
			currentHasTri = false;
		}
		
		DestabilizeTri(index);
	}
	
	/// <summary>
	/// After the fifth level, end is set and StartLevel(-1) returns to the menu, which then shows
	/// the closing message.
	/// </summary>
	public void ReachedExit()
	{
		if (starting)
			return;
		
		audio.PlayOneShot(soundWin);
		
		int next = currentLevelIndex + 1;
		
		if (next >= 5)
		{
			end = true;
			StartLevel(-1);
		}
		else
		{
			StartLevel(next);
		}
	}
	
	/// <summary>
	/// Restarts the current level and shows the overlay at half alpha. Update fades it out.
	/// </summary>
	public void Die()
	{
		if (starting)
			return;
		
		audio.PlayOneShot(soundDie);
		
		deadTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		deadTexture.enabled = true;
		
		StartLevel(currentLevelIndex);
	}
	
	public void CreateExplosion(Vector3 pos)
	{
		// The sound plays at the position as a one-shot, independent of this object's AudioSource.
		Instantiate(explosion.gameObject, pos, Quaternion.identity);
		AudioSource.PlayClipAtPoint(soundExplode, pos);
	}
}
