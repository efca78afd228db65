// The start: does the host's part for the game's scripts on the stand-in engine
// (stubs/UnityEngine). It loads scene 0, turns each command line into a button press, a click,
// typing or a held key, runs the frames that follow and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program {
	const string itsUsage = "Commands: up, down, left, right, lift, exit, display, void, click TEXT, type TEXT, key r, wait SECONDS";

	public static void Main (string[] theArgs) {
		// The first argument, if given, names the prefs file, else prefs.txt in the working
		// directory; it is read here, before Start builds scene 0, so Awake in that scene already
		// sees the saved entries.
		PlayerPrefs.UseFile((0 < theArgs.Length) ? theArgs[0] : "prefs.txt");
		Scenes.Register();
		EngineHost.Start(0);
		// Two seconds at 1/30 s a frame are 60 frames of the first scene, run before anything is
		// printed.
		EngineHost.Run(2);
		PrintScreen();
		string theLine;
		while (EngineHost.IsRunning && (theLine = Console.ReadLine()) != null) {
			// Each command is followed by two seconds of frames unless wait sets its own time.
			float theSeconds = 2;
			// Keys from a key command stay held only through the frames of that command; the next
			// line releases them before it is parsed.
			EngineHost.ReleaseKeys();
			// An unknown command prints the usage and runs no frames.
			if (!Command(theLine.Trim(), ref theSeconds)) {
				Console.WriteLine(itsUsage);
				continue;
			}
			EngineHost.Run(theSeconds);
			PrintScreen();
		}
		// As a closed window does.
		if (EngineHost.IsRunning) {
			// Reached here only when input ended; if the game quit, RunFrame has already saved the
			// prefs and IsRunning is false.
			PlayerPrefs.Save();
		}
	}

	static bool Command (string theLine, ref float theSeconds) {
		int theSpace = theLine.IndexOf(' ');
		// The verb is lower-cased but the rest keeps its case, so "CLICK New Game" clicks the
		// button whose text is exactly "New Game".
		string theVerb = ((theSpace < 0) ? theLine : theLine.Substring(0, theSpace)).ToLowerInvariant();
		string theRest = (theSpace < 0) ? string.Empty : theLine.Substring(theSpace + 1);
		switch (theVerb) {
		case "up":
		case "down":
		case "left":
		case "right":
		case "lift":
		case "exit":
		case "display":
		case "void":
			// The button name is the verb with its first letter upper-cased, e.g. "lift" presses
			// "Lift" for the next frame.
			EngineHost.Press(char.ToUpperInvariant(theVerb[0]) + theVerb.Substring(1));
			return true;
		case "click":
			EngineHost.Click(theRest);
			return true;
		case "type":
			EngineHost.Type(theRest);
			return true;
		case "key":
			EngineHost.Hold(theRest.Trim());
			return true;
		case "wait":
			// "wait 0.5" runs 15 frames, "wait 0" just prints the screen again, and "wait" or
			// "wait -1" give the usage.
			return float.TryParse(theRest, NumberStyles.Float, CultureInfo.InvariantCulture, out theSeconds) && 0 <= theSeconds;
		}
		return false;
	}

	static void PrintScreen () {
		Console.WriteLine("==== " + EngineHost.Now.ToString("0.0", CultureInfo.InvariantCulture) + " s ====");
		foreach (string theLine in EngineHost.GuiRecord) {
			Console.WriteLine(theLine);
		}
		List<string> theSounds = EngineHost.TakeSounds();
		if (0 < theSounds.Count) {
			Console.WriteLine("Sounds: " + string.Join(", ", theSounds));
		}
		foreach (GameObject theObject in EngineHost.LiveObjects) {
			Renderer theRenderer = theObject.renderer;
			Transform theParent = theObject.transform.parent;
			// Face planes under a GameCellController are left out here because the board below
			// prints them as mesh names.
			if (theRenderer && theRenderer.enabled && !(theParent && theParent.GetComponent<GameCellController>())) {
				Console.WriteLine("Shown: " + theObject.name + " " + (theRenderer.material ? theRenderer.material.name : "-") + " " + theObject.transform.position);
			}
		}
		GameObject theMaster = GameObject.Find("GameMaster");
		// Without a GameMaster, as in scene 0, or before its table is set, no board is printed.
		GameCellController[] theTable = theMaster ? theMaster.GetComponent<GameMasterController>().itsGameTable : null;
		if (theTable != null) {
			Console.WriteLine("Board (faces " + theTable[0].transform.Find("FacePlane").renderer.material.name + "):");
			// Higher z prints first; cell (x, z) sits at x * 26 + z and prints its two-character
			// mesh name, 52 characters a row.
			for (int z = 25; 0 <= z; --z) {
				StringBuilder theRow = new StringBuilder();
				for (int x = 0; x < 26; ++x) {
					theRow.Append(theTable[(x * 26) + z].transform.Find("FacePlane").GetComponent<MeshFilter>().mesh.name);
				}
				Console.WriteLine(theRow.ToString());
			}
		}
	}
}
