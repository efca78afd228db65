// Drives the scenes as example/ builds them, on the stand-in engine, with a fresh PlayerPrefs file.
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play {
	public static string itsPrefsPath;

	// No objects, no saved slots, a fixed random seed.
	public static void Fresh () {
		EngineHost.Reset();
		itsPrefsPath = Path.GetTempFileName();
		PlayerPrefs.UseFile(itsPrefsPath);
		Random.InitState(7);
		Scenes.Register();
	}

	// Loads the scene and runs past its fade-in.
	public static void Begin (int theScene) {
		EngineHost.Start(theScene);
		EngineHost.Run(2);
	}

	public static void Press (string theButton, float theSeconds = 2) {
		EngineHost.Press(theButton);
		EngineHost.Run(theSeconds);
	}

	public static void Click (string theText) {
		EngineHost.Click(theText);
		EngineHost.Run(1);
	}

	public static string Screen { get { return string.Join("\n", EngineHost.GuiRecord); } }
	public static string Heard { get { return string.Join(" ", EngineHost.TakeSounds()); } }
	public static GameMasterController Game { get { return GameObject.Find("GameMaster").GetComponent<GameMasterController>(); } }

	public static GameCellController Cell (int theX, int theZ) {
		return Game.itsGameTable[(theX * 26) + theZ];
	}

	public static string Face (int theX, int theZ) {
		return Cell(theX, theZ).transform.Find("FacePlane").GetComponent<MeshFilter>().mesh.name;
	}

	// A known floor in the form of MapLevelManager.LevelSave: visible plain floor but for the
	// cells given as x, z, code; the player as SavePlayer writes it; the game goes on (Scene 1).
	public static void Floor (int theLevel, string thePlayer, params int[] theCells) {
		int[] theMap = Enumerable.Repeat(1, 576).ToArray();
		for (int i = 0; i < theCells.Length; i += 3) {
			theMap[((theCells[i] - 1) * 24) + theCells[i + 1] - 1] = theCells[i + 2];
		}
		UserPrefsManager.SetIntEntry("Scene", 1);
		UserPrefsManager.SetIntTable("02B01", new int[] { theLevel, theLevel, 0 });
		UserPrefsManager.SetIntTable("02B1" + (theLevel % 5), theMap);
		UserPrefsManager.SetStringEntry("01B01", thePlayer);
	}
}
