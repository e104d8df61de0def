using System;
using System.Globalization;
using UnityEngine;

// The start: does the engine's part. Builds the scene, then runs frames for typed commands, one a
// line, and prints what the screen shows and the sounds played after each (see README.md).
GameMgr gm = Scene.Build ();
Transform player = gm.player.transform;
Host.Frame ();
Show ();
string line;
while (!Host.Quit && (line = Console.ReadLine ()) != null) {
	string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
	float F (int i) => float.Parse (w[i], CultureInfo.InvariantCulture);
	int frames = 1;
	switch (w.Length == 0 ? "" : w[0]) {
	case "key": Host.Key (Enum.Parse<KeyCode> (w[1])); break;
	case "mouse": Host.Mouse (int.Parse (w[1])); break;
	case "scroll": Host.Scroll (F (1)); break;
	case "click": Host.Click (F (1), F (2)); break;
	case "look":
		// degrees: yaw to the right of +z, pitch up
		double yaw = F (1) * Math.PI / 180, pitch = F (2) * Math.PI / 180;
		player.LookAt (player.position + new Vector3 ((float)(Math.Sin (yaw) * Math.Cos (pitch)), (float)Math.Sin (pitch), (float)(Math.Cos (yaw) * Math.Cos (pitch))));
		break;
	case "move": player.position = new Vector3 (F (1), F (2), F (3)); break;
	case "wait": frames = Math.Max (1, (int)Math.Round (F (1) / Host.Step)); break;
	case "quit": return;
	default: Console.WriteLine ("commands: key NAME, mouse 0|1, scroll V, click X Y, look YAW PITCH, move X Y Z, wait SECONDS, quit"); continue;
	}
	for (int i = 0; i < frames && !Host.Quit; i++)
		Host.Frame ();
	Show ();
}

void Show () {
	Console.WriteLine ("--");
	foreach (var g in Host.Gui)
		Console.WriteLine (FormattableString.Invariant ($"{g.kind} \"{g.text.Replace ("\n", " ")}\" at {g.rect.x:0.#},{g.rect.y:0.#} size {g.rect.width:0.#}x{g.rect.height:0.#}"));
	foreach (string s in Host.Sounds)
		Console.WriteLine ("sound " + s);
	Host.Sounds.Clear ();
}
