/*
 * Drives the entrance hall scene through Play and EngineHost. Each test starts from Play.Fresh,
 * writes prefs entries directly, loads scene 0 with Play.Begin, then presses buttons, clicks
 * labelled buttons or runs the clock. It then checks the GUI record, the sounds taken, objects and
 * saved prefs. Play.Screen joins the GUI record with newlines, so checks match quoted label text
 * followed by its style name.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EntranceHallTests {
	[Fact]
	public void OpensWithSlotsVersionAndTheRecordedSlotsPanel () {
		Play.Fresh();
		UserPrefsManager.SetStringEntry("02B02", "3 5 4");
		UserPrefsManager.SetStringEntry("01B02", "5 5 0 1 4 30 7 7 12 0");
		UserPrefsManager.SetStringEntry("01B04", "2 1");
		Play.Begin(0);
		Assert.Contains("OpeningSoundClip", Play.Heard);
		Assert.False(GameObject.Find("FaderPlane").renderer.enabled);
		string theScreen = Play.Screen;
		// Split yields one more piece than there are matches, so the length minus two is 9 only
		// when "nameless" occurs ten times: ten matches give eleven pieces, and 11 - 2 = 9.
		Assert.Equal(9, theScreen.Split("\"nameless\"").Length - 2);
		Assert.Contains("\"Ver 1.0\" VersionStyle", theScreen);
		Assert.Contains("\"3 階\" ConsoleStyle", theScreen);
		Assert.Contains("\"5 階\" ConsoleDimStyle", theScreen);
		Assert.Contains("\"4 階\" ConsoleStyle", theScreen);
		Assert.Contains("\"70 / 100\"", theScreen);
		Assert.Contains("\"3 / 10\"", theScreen);
		Assert.Contains("\"1.4 回\"", theScreen);
		Assert.Contains("\"12 歩\"", theScreen);
		Assert.Contains("\"" + RankStringProvider.GetRankString(2) + "\" HeaderStyle", theScreen);
		EngineHost.Hold("r");
		EngineHost.Run(0.1f);
		Assert.Contains("\"" + RankStringProvider.GetRankString(2) + " (2,1)\"", Play.Screen);
	}

	[Fact]
	public void UpAndDownChooseASlotWithinOneToNine () {
		Play.Fresh();
		// The 02B02 record is written while CurrentEntry is 2, and slot 1 is chosen before
		// loading. So the hall opens without 現在位置 on slot 1 and shows it only after moving down to
		// slot 2.
		PlayerPrefs.SetInt("CurrentEntry", 2);
		UserPrefsManager.SetStringEntry("02B02", "1 1");
		PlayerPrefs.SetInt("CurrentEntry", 1);
		Play.Begin(0);
		Assert.DoesNotContain("現在位置", Play.Screen);
		EngineHost.TakeSounds();
		Play.Press("Up", 0.2f);
		Assert.Equal("", Play.Heard);
		Play.Press("Down", 0.2f);
		Assert.Equal("SelectSoundClip", Play.Heard);
		Assert.Contains("Label (80,178,20,25) \">\"", Play.Screen);
		Assert.Contains("現在位置", Play.Screen);
		// Marker rows are 28 units apart: slot 2 sits at y 178 and slot 9 at 178 + 7 × 28 = 374.
		// The eight presses would reach slot 10 if the choice were not held at 9.
		for (int i = 0; i < 8; ++i) {
			Play.Press("Down", 0.2f);
		}
		Assert.Contains("Label (80,374,20,25) \">\"", Play.Screen);
		Assert.Equal(9, GameObject.Find("EntranceHall").GetComponent<UserPrefsManager>().GetCurrentEntry());
	}

	[Fact]
	public void RenameKeepsTwentyLettersAndAnEmptyNameIsNameless () {
		Play.Fresh();
		Play.Begin(0);
		Play.Click("名前変更");
		// Twenty-six letters are typed; only the first twenty are stored.
		EngineHost.Type("abcdefghijklmnopqrstuvwxyz");
		Play.Click("変更終了");
		Assert.Equal("abcdefghijklmnopqrst", UserPrefsManager.GetStringEntry("EntryName", null));
		Play.Click("名前変更");
		EngineHost.Type("");
		Play.Click("変更終了");
		Assert.Equal("nameless", UserPrefsManager.GetStringEntry("EntryName", null));
		Assert.Contains("\"nameless\" HiliteStyle", Play.Screen);
	}

	[Fact]
	public void DeleteAsksThenWipesTheNameAndAllTheSlotsData () {
		Play.Fresh();
		UserPrefsManager.SetStringEntry("EntryName", "Bob");
		UserPrefsManager.SetStringEntry("02B02", "1 1 1");
		Play.Begin(0);
		Play.Click("名前消去");
		Assert.Contains("本当に消去しますか？", Play.Screen);
		Play.Click("消去しない");
		Assert.Contains("\"Bob\" HiliteStyle", Play.Screen);
		Play.Click("名前消去");
		Play.Click("消去する");
		// Right after confirming, the name label is blank; one second later it reads nameless, and
		// both the 02B02 table and the name entry are gone.
		Assert.Contains("Label (140,150,480,25) \"\" HiliteStyle", Play.Screen);
		Assert.Contains("DeleteSoundClip", Play.Heard);
		EngineHost.Run(1);
		Assert.Contains("\"nameless\" HiliteStyle", Play.Screen);
		Assert.Null(UserPrefsManager.GetIntTable("02B02"));
		Assert.Null(UserPrefsManager.GetStringEntry("EntryName", null));
	}

	[Fact]
	public void HelpPagesTurnAndTheControlsPictureReturns () {
		Play.Fresh();
		Play.Begin(0);
		Play.Click("説明");
		Assert.Contains("【遊び方】", Play.Screen);
		Assert.Contains("\"1 / 3\"", Play.Screen);
		Assert.DoesNotContain("[＜ 前]", Play.Screen);
		Play.Click("最後 ＞‖");
		Assert.Contains("\"3 / 3\"", Play.Screen);
		Assert.DoesNotContain("[次 ＞]", Play.Screen);
		Play.Click("＜ 前");
		Assert.Contains("\"2 / 3\"", Play.Screen);
		Play.Click("‖＜ 先頭");
		Play.Click("次 ＞");
		Assert.Contains("\"2 / 3\"", Play.Screen);
		Play.Click("戻る");
		Assert.Contains("[名前変更]", Play.Screen);
		Play.Click("操作説明");
		Assert.Contains("HelpE0Picture", Play.Screen);
		Play.Click("戻る");
		Assert.Contains("[名前変更]", Play.Screen);
	}

	[Fact]
	public void LiftFadesOutAndLoadsTheGame () {
		Play.Fresh();
		Play.Begin(0);
		Play.Press("Lift", 0.5f);
		Assert.True(GameObject.Find("FaderPlane").renderer.enabled);
		EngineHost.Run(1);
		// Assert.False and Assert.True go through Object's implicit bool here, so a missing object
		// and a destroyed one both count as false.
		Assert.False(GameObject.Find("EntranceHall"));
		Assert.True(GameObject.Find("GameMaster"));
		Assert.Equal("nameless", UserPrefsManager.GetStringEntry("EntryName", null));
	}

	[Fact]
	public void ExitStopsTheConsoleFadesOutAndQuitsSavingThePrefs () {
		Play.Fresh();
		Play.Begin(0);
		Play.Press("Down", 0.2f);
		GameObject theHall = GameObject.Find("EntranceHall");
		// A sixty-second clip keeps the console sound playing when Exit comes, so the check can
		// see Exit stop it.
		theHall.GetComponent<ConsoleController>().itsConsoleSoundClip = new AudioClip("LongConsoleSound", 60);
		theHall.SendMessage("ConsoleStart");
		Assert.True(theHall.audio.isPlaying);
		Play.Press("Exit", 0.2f);
		Assert.False(theHall.audio.isPlaying);
		Assert.True(GameObject.Find("FaderPlane").renderer.enabled);
		EngineHost.Run(2);
		Assert.False(EngineHost.IsRunning);
		Assert.Contains("CurrentEntry\t2", File.ReadAllText(Play.itsPrefsPath));
	}

	[Fact]
	public void TheTitleFigureWalksAfterThreeMinutesUntouched () {
		Play.Fresh();
		Play.Begin(0);
		Renderer theFigure = GameObject.Find("TitleActor1").renderer;
		// Begin ran 2 seconds, and the two clicks come at about 172 and 173 seconds. At 194
		// seconds the figure is still hidden, past three minutes from the start. After 165 more
		// seconds, about 185 after the last click, it is shown and walking.
		EngineHost.Run(170);
		Play.Click("説明");
		Play.Click("戻る");
		EngineHost.Run(20);
		Assert.False(theFigure.enabled);
		EngineHost.Run(165);
		Assert.True(theFigure.enabled);
		Assert.Equal("MaterialR", theFigure.material.name);
		float theX = theFigure.transform.position.x;
		EngineHost.Run(1);
		Assert.Equal(theX + 2, theFigure.transform.position.x, 1);
		EngineHost.Run(30);
		Assert.Equal("MaterialL", theFigure.material.name);
	}
}
