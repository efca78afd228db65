// The two scenes and their prefabs as the scene files would hold them, with blank placeholder art
// named after the fields that hold it.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each builder creates objects while Application.isPlaying is false; LoadScene awakes the live
/// ones only after the builder returns, so every field set here is in place before any Awake runs.
/// </summary>
public static class Scenes {
	// Two characters a mesh, after the table in GameCellController.SetupMesh; the start prints
	// the board with them.
	static readonly string[] itsMeshNames = {
		"P^", "P>", "Pv", "P<", "H^", "H>", "Hv", "H<",
		"1^", "1>", "1v", "1<", "2^", "2>", "2v", "2<", "3^", "3>", "3v", "3<",
		"4^", "4>", "4v", "4<", "5^", "5>", "5v", "5<", "[]", "??", "??", "??",
		" .", "En", "Up", "Dn", "**", "??", "??", "??", " +", "--", "+ ", " |", "| ", " +", "--", "+ ",
		"??", "??", "??", "??", "??", "??", "??", "??", "??", "??", "??", "??", "??", "??", "~~", "??"
	};

	public static void Register () {
		// The index must match what the scripts pass to Application.LoadLevel; an unregistered
		// index is only reported on standard error.
		EngineHost.RegisterScene(0, BuildEntranceHall);
		EngineHost.RegisterScene(1, BuildGame);
	}

	static void BuildEntranceHall () {
		GameObject theHall = new GameObject("EntranceHall");
		EntranceHallManager theManager = theHall.AddComponent<EntranceHallManager>();
		theHall.AddComponent<UserPrefsManager>();
		Fill(theHall.AddComponent<ConsoleController>());
		theHall.AddComponent<AudioSource>();
		Fill(theManager);
		theManager.itsHelpTexts = new TextAsset[] { Text("Help1"), Text("Help2"), Text("Help3") };
		theManager.itsVersionTextData = Text("Version");
		AddFader(theHall, "MenuFader");
		GameObject theActor = new GameObject("TitleActor1");
		TitleActor1Motor theMotor = theActor.AddComponent<TitleActor1Motor>();
		// The actor's renderer has no material, so the start prints "-" for it.
		theActor.AddComponent<Renderer>();
		Fill(theMotor);
		theMotor.itsEntranceHallManager = theManager;
	}

	static void BuildGame () {
		GameObject theMaster = new GameObject("GameMaster");
		GameMasterController theGame = theMaster.AddComponent<GameMasterController>();
		theMaster.AddComponent<MapLevelManager>();
		theMaster.AddComponent<MapGenerator>();
		theMaster.AddComponent<SymbolModeController>();
		Fill(theMaster.AddComponent<ConsoleController>());
		theMaster.AddComponent<AudioSource>();
		Fill(theGame);
		AddFader(theMaster, "MapFader");
		// MakePrefab takes the cell, dummies, beams and effects out of the live list, so they get
		// no Awake or Update and are not printed; only copies of them run.
		theGame.itsGameCell = MakeCell();
		theGame.itsDummyPlayer = new GameObject[4];
		for (int i = 0; i < 4; ++i) {
			theGame.itsDummyPlayer[i] = MakeDummyPlayer(i);
		}
		theGame.itsBeamP = MakeBeam("BeamP");
		theGame.itsBeamE = MakeBeam("BeamE");
		theGame.itsExplosionP = MakeEffect<ExplosionAction>("ExplosionP");
		theGame.itsExplosionE = MakeEffect<ExplosionAction>("ExplosionE");
		theGame.itsExplosionI = MakeEffect<EffectCleaner>("ExplosionI");
		theGame.itsLuckyEffect = MakeEffect<EffectCleaner>("LuckyEffect");
		// As the editor built the cells: Awake has not run on them yet.
		theGame.BuildCellMap();
	}

	static void AddFader (GameObject theOwner, string theName) {
		GameObject theFader = new GameObject(theName);
		// FaderController.Awake looks up its child by the name FaderPlane, so both that name and
		// this parent link are required.
		theFader.transform.parent = theOwner.transform;
		theFader.AddComponent<FaderController>();
		GameObject thePlane = new GameObject("FaderPlane");
		thePlane.transform.parent = theFader.transform;
		// The material is needed because the fader reads and writes its color.
		thePlane.AddComponent<Renderer>().material = new Material("FaderMaterial");
	}

	static GameObject MakeCell () {
		GameObject theCell = new GameObject("GameCell");
		// The 64 names become Mesh objects in the same order, and copied cells share them, since
		// arrays are copied shallowly; the start prints a face by its mesh name.
		theCell.AddComponent<GameCellController>().itsMeshTable = Array.ConvertAll(itsMeshNames, theName => new Mesh(theName));
		GameObject theFace = new GameObject("FacePlane");
		theFace.transform.parent = theCell.transform;
		theFace.AddComponent<MeshFilter>();
		theFace.AddComponent<Renderer>();
		Fill(theFace.AddComponent<FaceDresser>());
		return EngineHost.MakePrefab(theCell);
	}

	static GameObject MakeDummyPlayer (int theDirection) {
		GameObject theDummy = new GameObject("DummyPlayer" + theDirection);
		// The direction index 0 to 3 goes into every name, so the printout tells the four dummies
		// apart.
		theDummy.AddComponent<DummyPlayerAction>().itsSymbolMaterial = new Material("DummySymbol" + theDirection);
		GameObject theFace = new GameObject("FacePlane");
		theFace.transform.parent = theDummy.transform;
		theFace.AddComponent<Renderer>().material = new Material("DummyFace" + theDirection);
		return EngineHost.MakePrefab(theDummy);
	}

	static GameObject MakeBeam (string theName) {
		GameObject theBeam = new GameObject(theName);
		theBeam.AddComponent<BeamAction>();
		LineRenderer theLine = theBeam.AddComponent<LineRenderer>();
		// The line starts hidden, and the start prints a renderer only while it is enabled, so a
		// beam shows once a script turns it on.
		theLine.enabled = false;
		theLine.material = new Material(theName + "Line");
		theBeam.AddComponent<AudioSource>().clip = Clip(theName + "Sound");
		return EngineHost.MakePrefab(theBeam);
	}

	static GameObject MakeEffect<T> (string theName) where T : MonoBehaviour {
		GameObject theEffect = new GameObject(theName);
		theEffect.AddComponent<T>();
		AudioSource theAudio = theEffect.AddComponent<AudioSource>();
		theAudio.clip = Clip(theName + "Sound");
		// Copies made while the game plays are awoken at once and so play this clip, which the
		// start then lists under Sounds.
		theAudio.playOnAwake = true;
		return EngineHost.MakePrefab(theEffect);
	}

	// Every empty art field gets a blank placeholder named after it; every volume is full.
	static void Fill (MonoBehaviour theBehaviour) {
		// GetFields returns only public fields, so a script's private fields are never touched.
		foreach (FieldInfo theField in theBehaviour.GetType().GetFields()) {
			// Drops the first three characters, e.g. itsConsoleSoundClip gives the placeholder
			// name ConsoleSoundClip.
			string theName = theField.Name.Substring(3);
			// A float is boxed and never null, so floats always go on, but only names ending in
			// Volume are set: itsConsoleSoundVolume becomes 1 while itsFadeTime stays 0.5. Null
			// fields of other types, such as TextAsset, stay null.
			if (theField.GetValue(theBehaviour) != null && theField.FieldType != typeof(float)) {
				continue;
			}
			if (theField.FieldType == typeof(GUIStyle)) {
				theField.SetValue(theBehaviour, new GUIStyle(theName));
			} else if (theField.FieldType == typeof(Texture2D)) {
				theField.SetValue(theBehaviour, new Texture2D(theName));
			} else if (theField.FieldType == typeof(AudioClip)) {
				theField.SetValue(theBehaviour, Clip(theName));
			} else if (theField.FieldType == typeof(Material)) {
				theField.SetValue(theBehaviour, new Material(theName));
			} else if (theField.Name.EndsWith("Volume")) {
				theField.SetValue(theBehaviour, 1f);
			}
		}
	}

	static AudioClip Clip (string theName) {
		// Each placeholder clip lasts 0.3 s of game time, so AudioSource.isPlaying stays true that
		// long after it starts.
		return new AudioClip(theName, 0.3f);
	}

	static TextAsset Text (string theName) {
		// The text comes from Resources/NAME.txt beside the program; File.ReadAllText throws if
		// the file is missing.
		return new TextAsset(theName, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", theName + ".txt")));
	}
}
