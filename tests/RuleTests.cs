/*
 * Exercises game components in a loaded scene through the Play and EngineHost helpers, checking
 * per-slot preference entries, int tables, fader phases, rank titles and generated floor maps.
 * Every test except the rank test first calls Play.Fresh(), so no test depends on another's
 * preferences or scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests {
	[Fact]
	public void EachSlotKeepsItsOwnEntriesAndTheChosenSlotOutlivesARestart () {
		Play.Fresh();
		Play.Begin(0);
		UserPrefsManager theManager = GameObject.Find("EntranceHall").GetComponent<UserPrefsManager>();
		UserPrefsManager.SetStringEntry("EntryName", "One");
		// After switching to slot 4, slot 1's entry is no longer visible, so the default "-" comes
		// back.
		theManager.SetCurrentEntry(4);
		Assert.Equal("-", UserPrefsManager.GetStringEntry("EntryName", "-"));
		UserPrefsManager.SetStringEntry("EntryName", "Four");
		// GetStringIndexed reads a given slot directly, whichever slot is current.
		Assert.Equal("One", theManager.GetStringIndexed(1, "EntryName"));
		// A slot that was never written yields an empty string rather than the default.
		Assert.Equal("", theManager.GetStringIndexed(2, "EntryName"));
		UserPrefsManager.SaveEntries();
		// Saving, resetting the engine and reloading the same prefs file checks that both the
		// chosen slot and its entry survive a restart.
		EngineHost.Reset();
		PlayerPrefs.UseFile(Play.itsPrefsPath);
		Play.Begin(0);
		Assert.Equal(4, GameObject.Find("EntranceHall").GetComponent<UserPrefsManager>().GetCurrentEntry());
		Assert.Contains("Label (140,234,420,25) \"Four\" HiliteStyle", Play.Screen);
	}

	[Fact]
	public void AnIntTableReadsBackAndAMissingOneIsNull () {
		Play.Fresh();
		UserPrefsManager.SetIntTable("01B04", new int[] { 3, 0, 12 });
		// The table is stored as one space-separated string under its own key.
		Assert.Equal("3 0 12", UserPrefsManager.GetStringEntry("01B04", null));
		Assert.Equal(new int[] { 3, 0, 12 }, UserPrefsManager.GetIntTable("01B04"));
		Assert.Null(UserPrefsManager.GetIntTable("01B03"));
	}

	[Fact]
	public void AFaderCoversFadesInClearsAndFadesOutWithItsPlane () {
		Play.Fresh();
		EngineHost.Start(0);
		FaderController theFader = GameObject.Find("MenuFader").GetComponent<FaderController>();
		Renderer thePlane = GameObject.Find("FaderPlane").renderer;
		// Phases run 0 (plane shown), then 1 (fading in), then 2 (plane disabled), then 3 (fading
		// out), then back to 0 with the plane fully opaque.
		Assert.True(theFader.RefPhase() == 0 && thePlane.enabled);
		EngineHost.Run(0.3f);
		Assert.True(theFader.RefPhase() == 1 && thePlane.enabled);
		// Partway through phase 1 the plane's alpha lies strictly between opaque and clear.
		Assert.InRange(thePlane.material.color.a, 0.1f, 0.9f);
		EngineHost.Run(0.5f);
		Assert.True(theFader.RefPhase() == 2 && !thePlane.enabled);
		theFader.StartCoroutine_Auto(theFader.FadeOut());
		Assert.True(theFader.RefPhase() == 3 && thePlane.enabled);
		EngineHost.Run(0.6f);
		Assert.True(theFader.RefPhase() == 0 && thePlane.enabled);
		Assert.Equal(1, thePlane.material.color.a);
	}

	[Fact]
	public void RankTitlesRiseFromZeroAndTheLastStandsForEveryHigherRank () {
		// Ranks 0 to 3 each give a different title.
		Assert.Equal(4, Enumerable.Range(0, 4).Select(RankStringProvider.GetRankString).Distinct().Count());
		Assert.Equal(RankStringProvider.GetRankString(1000), RankStringProvider.GetRankString(100));
		Assert.NotEqual(RankStringProvider.GetRankString(3), RankStringProvider.GetRankString(100));
	}

	/// <summary>
	/// Maps a 1-based (x, z) cell to an index in a row-major grid 24 cells wide; for example, At(5,
	/// 5) = 4*24 + 4 = 100.
	/// </summary>
	static int At (int theX, int theZ) {
		return ((theX - 1) * 24) + theZ - 1;
	}

	static int[] Corners (int[] theMap) {
		return new int[] { theMap[At(5, 5)], theMap[At(5, 20)], theMap[At(20, 5)], theMap[At(20, 20)] };
	}

	[Fact]
	public void FixedFloorsAndGeneratedFloorsHoldTheirCells () {
		Play.Fresh();
		Play.Begin(1);
		MapGenerator theGenerator = GameObject.Find("GameMaster").GetComponent<MapGenerator>();
		int[] theMap = theGenerator.GenerateMap(0);
		Assert.Equal(new int[] { 9, 17, 17, 9 }, Corners(theMap));
		Assert.Equal(572, theMap.Count(theCode => theCode == 1));
		Assert.Equal(new int[] { 25, 9, 9, 25 }, Corners(theGenerator.GenerateMap(1000000)));
		theMap = theGenerator.GenerateMap(1);
		Assert.Equal(new int[] { 17, 25, 25, 17 }, Corners(theMap));
		Assert.True(theMap[At(5, 4)] == 513 && theMap[At(6, 5)] == 513 && theMap[At(5, 3)] == 514 && theMap[At(3, 5)] == 514);
		Assert.Equal(4, theMap.Count(theCode => theCode == 9));
		Assert.Equal(48 + 16, theMap.Count(theCode => theCode == 514));
		// This counts codes whose value mod 8 is 2 and whose next base-8 digit is 1, for example
		// 10.
		Assert.Equal(80, theMap.Count(theCode => theCode % 8 == 2 && theCode / 8 % 8 == 1));
		theMap = theGenerator.GenerateMap(2);
		Assert.Equal(new int[] { 25, 17, 17, 25 }, Corners(theMap));
		Assert.Equal(40, theMap.Count(theCode => theCode % 8 == 2 && theCode / 8 % 8 == 2));
		theMap = theGenerator.GenerateMap(5);
		Assert.Equal(16, theMap.Count(theCode => theCode % 8 == 2 && theCode / 8 % 8 == 5));
		// Floor 5 holds 80 such cells in total across all nonzero digits.
		Assert.Equal(80, theMap.Count(theCode => theCode % 8 == 2 && 0 < theCode / 8 % 8));
	}

	[Fact]
	public void ALuckyCellComesAtTimesFromFloorTenAndNotAgainForNineFloors () {
		Play.Fresh();
		Play.Begin(1);
		MapGenerator theGenerator = GameObject.Find("GameMaster").GetComponent<MapGenerator>();
		// Floors are generated in ascending order, because generating a floor can write the
		// "02B03" table as a side effect.
		Assert.DoesNotContain(Enumerable.Range(1, 9), theLevel => theGenerator.GenerateMap(theLevel).Contains(33));
		Assert.Null(UserPrefsManager.GetIntTable("02B03"));
		int[] theLuckyLevels = Enumerable.Range(10, 300).Where(theLevel => theGenerator.GenerateMap(theLevel).Contains(33)).ToArray();
		Assert.NotEmpty(theLuckyLevels);
		// The table's second entry equals the number of floors that held code 33.
		Assert.Equal(theLuckyLevels.Length, UserPrefsManager.GetIntTable("02B03")[1]);
		Assert.All(theLuckyLevels.Zip(theLuckyLevels.Skip(1)), thePair => Assert.True(9 < thePair.Second - thePair.First));
	}
}
