/*
 * Plays the game scene on floors built by Play.Floor. Each test seeds a level, a 24 by 24 map and
 * a player string into prefs, loads scene 1, and checks cell faces, console text, sounds and saved
 * prefs after presses and clock runs. Play.Floor indexes its map as (x - 1) × 24 + z - 1, while
 * Play.Cell reads the live table as x × 26 + z. So cell (5, 5) is map entry 100 and table entry
 * 135.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests {
	[Fact]
	public void ANewSlotStartsOnFloorZeroOnTheEntrance () {
		Play.Fresh();
		Play.Begin(0);
		Play.Press("Lift", 4);
		Assert.Equal("P^", Play.Face(5, 5));
		Assert.Equal(1, Play.Cell(5, 5).itsType);
		Assert.Contains("\"0 階\" ConsoleStyle", Play.Screen);
		Assert.Contains("ConsoleSoundClip", Play.Heard);
	}

	[Fact]
	public void EnteringAgainRestartsFromTheLastRecord () {
		Play.Fresh();
		Play.Floor(2, "3 3 0 1 1 0 10 0 0 0");
		// Floor(2, ...) stored its map under "02B1" + 2 % 5 = "02B12". That map moves to 02B17,
		// 02B12 becomes "0" and Scene goes back to 0. The checks then expect the player at (7, 8)
		// from the 01B02 record, not at Floor's (3, 3).
		UserPrefsManager.SetIntEntry("Scene", 0);
		UserPrefsManager.SetStringEntry("01B02", "7 8 1 1 2 3 4 5 6 0");
		UserPrefsManager.SetStringEntry("02B02", "2 4 2");
		UserPrefsManager.SetStringEntry("02B17", UserPrefsManager.GetStringEntry("02B12", null));
		UserPrefsManager.SetStringEntry("02B12", "0");
		Play.Begin(1);
		Assert.Equal("P>", Play.Face(7, 8));
		Assert.Contains("\"2 階\" ConsoleStyle", Play.Screen);
		Assert.Contains("\"4 階\" ConsoleDimStyle", Play.Screen);
		Assert.Contains("\"6 / 10\" ConsoleStyle", Play.Screen);
		Assert.Equal(1, UserPrefsManager.GetIntEntry("Scene", 0));
		Assert.DoesNotContain("LevelMovedSoundClip", Play.Heard);
	}

	[Fact]
	public void ArrowsTurnThenStepCountingStepsAndClearingFog () {
		Play.Fresh();
		// All 576 cells first get code 513, and Floor writes the triples in order, so the two
		// appended triples then set (5, 5) to 1 and (5, 7) to 2. For example, i = 100 gives (5, 5,
		// 513), which the later (5, 5, 1) overwrites.
		Play.Floor(1, "5 5 0 1 1 0 10 0 0 0", Enumerable.Range(0, 576).SelectMany(i => new int[] { i / 24 + 1, i % 24 + 1, 513 }).Concat(new int[] { 5, 5, 1, 5, 7, 2 }).ToArray());
		Play.Begin(1);
		Assert.False(Play.Cell(5, 6).itsFogMode);
		Assert.Equal("~~", Play.Face(5, 8));
		Play.Press("Up");
		Assert.Equal("P^", Play.Face(5, 6));
		Assert.Contains("\"1 歩\"", Play.Screen);
		Assert.Equal("[]", Play.Face(5, 7));
		Play.Press("Up");
		Assert.Equal("P^", Play.Face(5, 6));
		Play.Press("Left");
		Assert.Equal("P<", Play.Face(5, 6));
		// The five presses move only four cells, from x 5 to x 1, so the step count reads 1 + 4 =
		// 5.
		for (int i = 0; i < 5; ++i) {
			Play.Press("Left", 0.5f);
		}
		Assert.Equal("P<", Play.Face(1, 6));
		Assert.Contains("\"5 歩\"", Play.Screen);
		Assert.False(Play.Cell(4, 6).itsFogMode);
	}

	[Fact]
	public void EnemiesInLineAndThePlayerExchangeFire () {
		Play.Fresh();
		Play.Floor(1, "5 5 0 1 1 99 3 0 0 0", 8, 5, 2 + 8 + 64 * 3);
		// EngineHost.Start is used instead of Play.Begin, so the beam check comes 1.1 seconds
		// after loading rather than after Begin's two seconds. The enemy code 2 + 8 + 64 × 3 = 202
		// sits at map entry (8 - 1) × 24 + 5 - 1 = 172.
		EngineHost.Start(1);
		EngineHost.Run(1.1f);
		Assert.Contains("BeamE", string.Join(" ", EngineHost.LiveObjects.Select(theObject => theObject.name)));
		EngineHost.Run(4);
		Assert.Equal(" .", Play.Face(8, 5));
		Assert.Equal("P>", Play.Face(5, 5));
		string theScreen = Play.Screen;
		Assert.Contains("\"8 / 10\" ConsoleRedStyle", theScreen);
		Assert.Contains("\"2 階\" ConsoleStyle", theScreen);
		Assert.Contains("\"100 / 100\"", theScreen);
		Assert.Contains("\"0.2 回\"", theScreen);
		Assert.Equal("BeamESound BeamPSound ExplosionESound ExplosionISound LevelupSoundClip", string.Join(" ", Play.Heard.Split(' ').Where(theSound => theSound != "LevelMovedSoundClip" && theSound != "ConsoleSoundClip")));
	}

	[Fact]
	public void AnEnemyFourLevelsAboveSurvivesAndStrikesHarder () {
		Play.Fresh();
		// Code 2 + 40 + 128 = 170 at (5, 9); after three seconds that face is still shown.
		Play.Floor(1, "5 5 0 1 1 0 10 0 0 0", 5, 9, 2 + 5 * 8 + 64 * 2);
		Play.Begin(1);
		EngineHost.Run(3);
		Assert.Equal("5v", Play.Face(5, 9));
		Assert.Contains("\"5 / 10\" ConsoleStyle", Play.Screen);
		Assert.Contains("\"0.0 回\"", Play.Screen);
	}

	[Fact]
	public void LiftPicksUpABlockWithOneLiftOfPowerAndPutsItDown () {
		Play.Fresh();
		Play.Floor(1, "5 5 0 1 1 0 10 9 0 0", 5, 6, 2);
		Play.Begin(1);
		Play.Press("Lift");
		Assert.Equal("H^", Play.Face(5, 5));
		Assert.Equal(" .", Play.Face(5, 6));
		Assert.Contains("\"0.8 回\"", Play.Screen);
		Play.Press("Lift");
		Assert.Equal("P^", Play.Face(5, 5));
		Assert.Equal("[]", Play.Face(5, 6));
		Play.Press("Lift");
		Assert.Equal("P^", Play.Face(5, 5));
		Assert.Equal("[]", Play.Face(5, 6));
	}

	[Fact]
	public void AnEntranceHealsRecordsAndRaisesTheRankOnlyAfterACleanRecord () {
		Play.Fresh();
		Play.Floor(3, "5 5 0 1 1 0 5 0 0 0", 5, 6, 9);
		UserPrefsManager.SetStringEntry("01B04", "0 2");
		Play.Begin(1);
		Play.Press("Up");
		Assert.Contains("RecordSoundClip", Play.Heard);
		Assert.Contains("\"0 / 10\"", Play.Screen);
		Assert.Equal("3 3 3", UserPrefsManager.GetStringEntry("02B02", null));
		Assert.Equal("5 6 0 1 1 0 10 0 1 0", UserPrefsManager.GetStringEntry("01B02", null));
		Assert.Equal("0 0", UserPrefsManager.GetStringEntry("01B04", null));
		// A second run on a fresh file. 02B01 is overwritten with 4 4 3 after Floor wrote 4 4 0,
		// and the 01B04 pair then goes from 0 0 to 1 0 with the rank 1 header.
		Play.Fresh();
		Play.Floor(4, "5 5 0 1 1 0 5 0 0 0", 5, 6, 9);
		UserPrefsManager.SetIntTable("02B01", new int[] { 4, 4, 3 });
		UserPrefsManager.SetStringEntry("01B04", "0 0");
		Play.Begin(1);
		Play.Press("Up");
		Assert.Equal("1 0", UserPrefsManager.GetStringEntry("01B04", null));
		Assert.Contains("\"" + RankStringProvider.GetRankString(1) + "\" HeaderStyle", Play.Screen);
	}

	[Fact]
	public void StairsChangeTheFloorKeepingTheMapAndTheDummysFace () {
		Play.Fresh();
		Play.Floor(1, "5 4 0 1 1 0 10 0 0 0", 5, 5, 17, 9, 9, 2);
		Play.Begin(1);
		Play.Press("Up", 0.5f);
		Assert.Contains("GoUpSoundClip", Play.Heard);
		Assert.Equal("2 2 0", UserPrefsManager.GetStringEntry("02B01", null));
		Assert.Equal("0", UserPrefsManager.GetStringEntry("02B14", null));
		Renderer theDummyFace = GameObject.Find("DummyPlayer0(Clone)").transform.Find("FacePlane").renderer;
		EngineHost.Run(1);
		Assert.True(theDummyFace.enabled && theDummyFace && GameObject.Find("FaderPlane").renderer.enabled);
		EngineHost.Run(1.5f);
		Assert.False(theDummyFace);
		Assert.False(GameObject.Find("FaderPlane").renderer.enabled);
		Assert.Contains("LevelMovedSoundClip", Play.Heard);
		Assert.Contains("\"2 階\" ConsoleStyle", Play.Screen);
		Assert.Equal("P^", Play.Face(5, 5));
		Assert.Equal(3, Play.Cell(5, 5).itsType);
		// Only EngineHost.Reset runs here, not Play.Fresh, so no new prefs file is chosen. The
		// level-1 map from the first half, with its block at (9, 9), is what the way down shows.
		EngineHost.Reset();
		Play.Floor(2, "5 4 0 1 1 0 10 0 0 0", 5, 5, 25);
		Play.Begin(1);
		Play.Press("Up", 5);
		Assert.Contains("GoDownSoundClip", Play.Heard);
		Assert.Contains("\"1 階\" ConsoleStyle", Play.Screen);
		Assert.Equal("[]", Play.Face(9, 9));
		Assert.Equal("P^", Play.Face(5, 5));
	}

	[Fact]
	public void ALuckyCellGivesALevelForAHundredStepsOnce () {
		Play.Fresh();
		Play.Floor(1, "5 5 0 1 1 0 10 0 0 0", 5, 6, 33);
		Play.Begin(1);
		Play.Press("Up");
		Assert.Contains("LuckyEffectSound", Play.Heard);
		Assert.Contains("\"100 歩\" LuckyStyle", Play.Screen);
		// Three more presses leave 98 steps and no second lucky sound, and the lucky cell's type
		// is now 0.
		Play.Press("Up", 0.5f);
		Play.Press("Down", 0.5f);
		Play.Press("Down", 0.5f);
		Assert.Contains("\"98 歩\" LuckyStyle", Play.Screen);
		Assert.DoesNotContain("LuckyEffectSound", Play.Heard);
		Assert.Equal(0, Play.Cell(5, 6).itsType);
	}

	[Fact]
	public void ExitReturnsOnAnEntranceAndElsewhereAsksFirst () {
		Play.Fresh();
		Play.Begin(0);
		Play.Press("Lift", 4);
		Play.Press("Right");
		Play.Press("Right");
		// Away from the entrance, the first Exit shows the alert and the second hides it; a
		// further Exit and then Lift bring back the hall.
		Play.Press("Exit", 0.5f);
		Assert.Contains("ExitAlartPicture", Play.Screen);
		Play.Press("Exit", 0.5f);
		Assert.DoesNotContain("ExitAlartPicture", Play.Screen);
		Play.Press("Exit", 0.5f);
		Play.Press("Lift", 4);
		Assert.True(GameObject.Find("EntranceHall"));
		Play.Press("Lift", 4);
		Play.Press("Exit", 4);
		Assert.True(GameObject.Find("EntranceHall"));
	}

	[Fact]
	public void ThePlayerDestroyedReturnsToTheHallCountingTheDeath () {
		Play.Fresh();
		// This player string differs from the others only in its seventh number, 1 instead of 10.
		Play.Floor(1, "5 5 0 1 1 0 1 0 0 0", 5, 8, 2 + 8 + 64 * 2);
		Play.Begin(1);
		Assert.Contains("ExplosionPSound", Play.Heard);
		EngineHost.Hold("r");
		EngineHost.Run(0.1f);
		Assert.Contains("\" (0,1)\"", Play.Screen);
		EngineHost.Run(3);
		Assert.True(GameObject.Find("EntranceHall"));
		Assert.Equal("0 1", UserPrefsManager.GetStringEntry("01B04", null));
	}

	[Fact]
	public void TheHelpPicturesShowAndReturn () {
		Play.Fresh();
		Play.Begin(1);
		Play.Click("操作説明");
		Assert.Contains("HelpG1Picture", Play.Screen);
		Play.Click("戻る");
		Play.Click("項目説明");
		Assert.Contains("HelpG2Picture", Play.Screen);
		Play.Click("戻る");
		Assert.Contains("[項目説明]", Play.Screen);
		Assert.DoesNotContain("HelpG2Picture", Play.Screen);
	}

	[Fact]
	public void DisplaySwitchesTheFacesAndTheNextSceneStartsInIt () {
		Play.Fresh();
		Play.Floor(1, "5 5 0 1 1 0 10 0 0 0", 5, 6, 17);
		Play.Begin(1);
		// Display stores 1 0 0 0 0 under 03A01 and switches the faces to SymbolMaterial. The dummy
		// on the stairs and the next floor keep that choice, and a second press sets both back.
		Play.Press("Display");
		Assert.Equal("SymbolMaterial", Play.Cell(9, 9).transform.Find("FacePlane").renderer.material.name);
		Assert.Equal("1 0 0 0 0", UserPrefsManager.GetStringEntry("03A01", null));
		Play.Press("Up", 0.5f);
		Assert.Equal("DummySymbol0", GameObject.Find("DummyPlayer0(Clone)").transform.Find("FacePlane").renderer.material.name);
		EngineHost.Run(2);
		Assert.Equal("SymbolMaterial", Play.Cell(9, 9).transform.Find("FacePlane").renderer.material.name);
		Play.Press("Display");
		Assert.Equal("BaseMaterial", Play.Cell(9, 9).transform.Find("FacePlane").renderer.material.name);
		Assert.Equal("0 0 0 0 0", UserPrefsManager.GetStringEntry("03A01", null));
	}

	[Fact]
	public void DestroyCellMapRemovesEveryCell () {
		Play.Fresh();
		Play.Begin(1);
		GameObject theMaster = GameObject.Find("GameMaster");
		Play.Game.DestroyCellMap();
		Assert.Null(Play.Game.itsGameTable);
		// GameMaster keeps one child after DestroyCellMap. Assert.False on the found cell holds
		// for a missing object and a destroyed one alike, through Object's implicit bool.
		Assert.Equal(1, theMaster.transform.childCount);
		Assert.False(GameObject.Find("GameCell0505"));
	}
}
