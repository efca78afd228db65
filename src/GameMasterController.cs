/*
 * Runs one floor of a grid game: a 26 by 26 table of cell controllers, a player who moves, turns
 * and lifts blocks, and beam exchanges with enemy cells after each player action. Start loads
 * saved progress through UserPrefsManager, fades in, hands control to Update, then waits until
 * itsPhase reaches 6 before saving and loading the next scene. Update and OnGUI share itsPhase (2
 * waiting for input, 3 acting, 4 resolving a battle or exit confirmation, 5 help screen, 6 and
 * above finishing) and itsAction, which says what phase 3 or 4 is doing. BattleAction is a state
 * machine started with a nonzero type and then stepped with 0 each frame until it returns 8
 * (player survives) or 9 (game over).
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameMasterController : MonoBehaviour {
	// ゲーム情報管理
	public GameCellController[] itsGameTable;
	/// <summary>
	/// itsGameTable holds 676 cells indexed by x times 26 plus z (see PosToIndex); itsGameCell is
	/// the prefab BuildCellMap clones for every entry.
	/// </summary>
	public GameObject itsGameCell;
	/// <summary>
	/// Indexed by itsPlayerDir when Start leaves a player figure at the saved position just before
	/// fading out.
	/// </summary>
	public GameObject[] itsDummyPlayer;
	// ゲーム演出管理
	public GameObject itsBeamP;
	public GameObject itsBeamE;
	public GameObject itsExplosionP;
	public GameObject itsExplosionE;
	/// <summary>
	/// Spawned next to both the player and enemy explosions but not tracked, so only
	/// itsExplosionInstance decides when a battle step may continue.
	/// </summary>
	public GameObject itsExplosionI;
	public GameObject itsLuckyEffect;
	public Texture2D itsConsolePicture;
	public GUIStyle itsConsoleStyle;
	public GUIStyle itsConsoleDimStyle;
	public GUIStyle itsConsoleRedStyle;
	public GUIStyle itsLabelStyle;
	public GUIStyle itsLuckyStyle;
	public GUIStyle itsLuckyLabelStyle;
	public GUIStyle itsHeaderStyle;
	public GUIStyle itsButtonStyle;
	public AudioClip itsGoUpSoundClip;
	public float itsGoUpSoundVolume;
	public AudioClip itsGoDownSoundClip;
	public float itsGoDownSoundVolume;
	public AudioClip itsLevelMovedSoundClip;
	public float itsLevelMovedSoundVolume;
	public AudioClip itsRecordSoundClip;
	public float itsRecordSoundVolume;
	public AudioClip itsLevelupSoundClip;
	public float itsLevelupSoundVolume;
	AudioSource itsAudio;
	public Texture2D itsHelpBkPicture;
	public Texture2D itsHelpG1Picture;
	public Texture2D itsHelpG2Picture;
	public Texture2D itsExitAlartPicture;
	// ゲーム制御管理
	MapLevelManager itsMapLevelManager;
	/// <summary>
	/// Found in Start on the child "MapFader"; Start waits for RefPhase 2 after FadeIn and RefPhase
	/// 0 after FadeOut.
	/// </summary>
	FaderController itsFaderController;
	/// <summary>
	/// The cell the player stands on; MoveNext keeps it in step with itsPlayerPosX and
	/// itsPlayerPosZ.
	/// </summary>
	GameCellController itsPlayerCell;
	int itsPlayerPosX;
	int itsPlayerPosZ;
	/// <summary>
	/// Direction code as PosToNext reads it: 0 is +z, 1 is +x, 2 is -z, 3 is -x.
	/// </summary>
	int itsPlayerDir;
	/// <summary>
	/// 1 before lifting and 2 after LiftUp; stairs act only while it is below 2, and
	/// SetPlayerStatus(0, 0) is how a cell is cleared of the player.
	/// </summary>
	int itsPlayerStat;
	int itsPlayerLevel;
	/// <summary>
	/// Points toward the next player level, 0 to 99; the console shows 100 minus this value.
	/// </summary>
	int itsPlayerPoint;
	/// <summary>
	/// Runs from 10 down to 0; the console shows damage taken as 10 minus this value.
	/// </summary>
	int itsPlayerLife;
	/// <summary>
	/// Capped at 150 by HitEnemy; each lift costs 5, so the console shows it times 0.2 as lifts
	/// left.
	/// </summary>
	int itsPlayerPower;
	int itsPlayerStep;
	/// <summary>
	/// While itsLuckyType is 1, itsLuckyLevel adds 1 to the player side of both damage formulas and
	/// itsLuckyStep counts the moves left.
	/// </summary>
	int itsLuckyType;
	int itsLuckyStep;
	int itsLuckyLevel;
	int itsPhase;
	/// <summary>
	/// 1 move, 2 lift, 4 battle after entry, turn or lift, 5 battle after a move followed by the
	/// cell's effect, 8 floor change, 9 exit or game over.
	/// </summary>
	int itsAction;
	int itsBattlePhase;
	int itsBattleRange;
	int itsBattleDir;
	int itsBattleIndex;
	/// <summary>
	/// Per-direction search state for BattleAction: 0 open, 6 enemy survived a shot, 7 enemy facing
	/// along the search direction, 8 block, 9 nothing to hit; values of 6 or more are skipped.
	/// </summary>
	int[] itsBattleStat;
	int itsBattleDirCount;
	GameCellController itsBattleTarget;
	int itsMapLevel;
	int itsTopLevel;
	/// <summary>
	/// Last recorded level already counted by TestRecordLevel; OnGUI dims the top level while it
	/// differs from itsTopLevel.
	/// </summary>
	int itsRecordLevel;
	int itsMoveDir;
	string itsEntryname;
	/// <summary>
	/// Battle steps wait until these spawned objects are destroyed, which makes the Unity object
	/// test false.
	/// </summary>
	GameObject itsBeamInstance;
	GameObject itsExplosionInstance;
	string itsPlayerRankString;
	string itsPlayerRankDetString;
	string itsPlayerNameString;
	string itsMapLevelString;
	string itsTopLevelString;
	string itsPlayerLevelString;
	string itsPlayerPointString;
	string itsPlayerLifeString;
	string itsPlayerPowerString;
	string itsPlayerStepString;
	string itsLuckyStepString;
	Matrix4x4 itsGuiMatrix;

	// 初期化
	public virtual void Awake () {
		// Same defaults LoadField falls back to when no saved player table is usable.
		itsAudio = this.audio;
		itsMapLevelManager = this.GetComponent<MapLevelManager>();
		// プレイヤーの初期状態
		itsPlayerPosX = 5;
		itsPlayerPosZ = 5;
		itsPlayerDir = 0;
		itsPlayerStat = 1;
		itsPlayerLevel = 1;
		itsPlayerPoint = 0;
		itsPlayerLife = 10;
		itsPlayerPower = 0;
		itsPlayerStep = 0;
		itsLuckyType = 0;
		itsLuckyStep = 0;
		itsLuckyLevel = 0;
		itsPhase = 0;
		itsAction = 0;
		itsBattlePhase = 0;
		itsBattleStat = new int[4];
		itsMoveDir = 0;
	}

	// フィールドの初期化
	public virtual IEnumerator Start () {
		// True when the stored "Scene" entry is not 1, and passed on to LevelLoad; only then are
		// the saved tables reset below.
		bool theResumeFlag;
		// 再開の確認
		theResumeFlag = UserPrefsManager.GetIntEntry("Scene", 0) != 1;
		// ゲーム スタート初期化
		if (theResumeFlag) {
			UserPrefsManager.SetIntEntry("Scene", 1);
			// Restores the live player table "01B01" from the snapshot "01B02" taken at the last
			// entrance cell; the default string is the Awake values in SavePlayer's order.
			UserPrefsManager.SetStringEntry("01B01", UserPrefsManager.GetStringEntry("01B02", "5 5 0 1 1 0 10 0 0 0"));
			// Clears any running lucky event so it does not carry over.
			UserPrefsManager.SetStringEntry("01B03", "0 0");
			UserPrefsManager.SaveEntries();
		}
		// プレイヤー名の取得
		itsEntryname = UserPrefsManager.GetStringEntry("EntryName", "?");
		LoadField(theResumeFlag);
		this.SendMessage("ConsoleStart");
		// ＧＵＩマトリックス の取得
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		// Waits one frame so other components can react to ConsoleStart before the fade begins.
		yield return null;
		itsPhase = 1;
		itsFaderController = this.transform.Find("MapFader").GetComponent<FaderController>();
		itsFaderController.StartCoroutine_Auto(itsFaderController.FadeIn());
		yield return new WaitForSeconds(0.9f);
		while (itsFaderController.RefPhase() != 2)
			yield return null;
		// The floor-change sound plays only when "Scene" was already 1.
		if (!theResumeFlag)
			itsAudio.PlayOneShot(itsLevelMovedSoundClip, itsLevelMovedSoundVolume);
		// ゲーム開始
		itsPhase = 4;
		itsAction = 4;
		BattleAction(4);
		// Update drives play from here; this coroutine only resumes once something sets phase 6.
		while (itsPhase < 6)
			yield return null;
		itsPhase = 7;
		// プレイヤーのセーブ
		if (itsAction < 9) {
			Instantiate(itsDummyPlayer[itsPlayerDir], new Vector3((itsPlayerPosX - 12.5f),0,(itsPlayerPosZ - 12.5f)), Quaternion.identity);
			SavePlayer();
		}
		itsFaderController.StartCoroutine_Auto(itsFaderController.FadeOut());
		yield return new WaitForSeconds(0.9f);
		// Lets a stair sound started in Update finish before the scene changes.
		while (itsAudio.isPlaying)
			yield return null;
		while (itsFaderController.RefPhase() != 0)
			yield return null;
		itsPhase = 8;
		Application.LoadLevel((itsAction < 9)? 1 : 0);
	}

	// ゲーム処理
	public virtual void Update () {
		// Phase 2 reads one button per frame, phase 3 performs the action, phase 4 steps
		// BattleAction and then applies results.
		switch (itsPhase) {
		// プレイヤーの操作開始：
		case 2:
			// "Void" is checked first, so pressing it consumes the frame and blocks any other
			// button read in that frame.
			if (Input.GetButtonDown("Void")){
			}else if (Input.GetButtonDown("Exit")){
				itsPhase = 3;
				itsAction = 9;
			}else if (Input.GetButtonDown("Lift")){
				itsPhase = 3;
				itsAction = 2;
			}else if (Input.GetButtonDown("Up")){
				itsPhase = 3;
				itsAction = 1;
				itsMoveDir = 0;
			}else if (Input.GetButtonDown("Right")){
				itsPhase = 3;
				itsAction = 1;
				itsMoveDir = 1;
			}else if (Input.GetButtonDown("Down")){
				itsPhase = 3;
				itsAction = 1;
				itsMoveDir = 2;
			}else if (Input.GetButtonDown("Left")){
				itsPhase = 3;
				itsAction = 1;
				itsMoveDir = 3;
			}
			break;
		// プレイヤーのアクション：
		case 3:
			switch (itsAction) {
			// プレイヤーの移動：
			case 1:
				// 移動方向の決定
				if (itsMoveDir == itsPlayerDir) {
					// 移動が可能なら
					if (MoveNext()) {
						// 移動歩数を加算
						if (itsPlayerStep < 1000000000) {
							itsPlayerStep ++;
							itsPlayerStepString = itsPlayerStep.ToString() + " 歩";
						}
						// ラッキーイベントを減算
						if (0 < itsLuckyType) {
							// Counts down to 1, then the next move clears the event: from 100,
							// moves one to 99 reach 1 and move 100 turns the bonus off before that
							// move's battle.
							if (1 < itsLuckyStep) {
								-- itsLuckyStep;
								itsLuckyStepString = itsLuckyStep.ToString() + " 歩";
							}else{
								itsLuckyType = 0;
								itsLuckyStep = 0;
								itsLuckyLevel = 0;
								itsLuckyStepString = string.Empty;
							}
						}
						// Action 5 makes phase 4 apply the new cell's effect once the battle
						// returns 8.
						itsPhase = 4;
						itsAction = 5;
						BattleAction(2);
					}else{
						itsPhase = 2;
						itsAction = 0;
					}
				}else{
					// 進行方向の決定
					TurnDirection();
					itsPhase = 4;
					itsAction = 4;
					BattleAction(1);
				}
				break;
			// リフトの処理：
			case 2:
				// リフトの処理
				if (itsPlayerStat < 2) {
					if (LiftUp()) {
						itsPhase = 4;
						itsAction = 4;
						BattleAction(3);
					}else{
						itsPhase = 2;
						itsAction = 0;
					}
				}else{
					// リフトの方向変更
					LiftDown();
					itsPhase = 2;
					itsAction = 0;
				}
				break;
			// ゲームの終了：
			case 9:
				// Standing on an entrance cell exits at once; elsewhere phase 4 with action 9
				// shows a confirmation that Exit cancels and Lift accepts.
				if (itsPlayerCell.itsType == 1) {
					itsPhase = 6;
				}else{
					itsPhase = 4;
				}
				break;
			default:
				itsPhase = 2;
				itsAction = 0;
				break;
			}
			break;
		// ゲーム進行：
		case 4:
			switch (itsAction) {
			// 敵の弾の禾
			case 4:
				switch (BattleAction(0)) {
				case 8:
					itsPhase = 2;
					itsAction = 0;
					break;
				case 9:
					itsPhase = 6;
					itsAction = 9;
					break;
				}
				break;
			// セルの処理
			case 5:
				switch (BattleAction(0)) {
				case 8:
					// Cell effects run only when the battle ended with the player alive.
					switch (itsPlayerCell.itsType) {
					// 入口の処理
					case 1:
						// プレイヤー被害軽減
						itsPlayerLife = 10;
						itsPlayerLifeString = (10 - itsPlayerLife).ToString() + " / 10";
						// 階層記録
						itsMapLevelManager.LevelRecord(itsGameTable);
						SavePlayer();
						// 前回記録
						UserPrefsManager.SetStringEntry("01B02", UserPrefsManager.GetStringEntry("01B01", "5 5 0 1 1 0 10 0 0 0"));
						// 記録の確認
						TestRecordLevel();
						itsAudio.PlayOneShot(itsRecordSoundClip, itsRecordSoundVolume);
						itsPhase = 2;
						itsAction = 0;
						break;
					// 階層の昇降
					case 2:
						// A player carrying a lifted block is not taken up or down by stairs.
						if (itsPlayerStat < 2) {
							itsAudio.PlayOneShot(itsGoUpSoundClip, itsGoUpSoundVolume);
							itsMapLevelManager.LevelUp(itsGameTable);
							itsPhase = 6;
							itsAction = 8;
						}else{
							itsPhase = 2;
							itsAction = 0;
						}
						break;
					case 3:
						if (itsPlayerStat < 2) {
							itsAudio.PlayOneShot(itsGoDownSoundClip, itsGoDownSoundVolume);
							itsMapLevelManager.LevelDown(itsGameTable);
							itsPhase = 6;
							itsAction = 8;
						}else{
							itsPhase = 2;
							itsAction = 0;
						}
						break;
					// 幻覚の処理
					case 4:
						// ラッキーイベント
						LuckyEvent();
						itsPhase = 2;
						itsAction = 0;
						break;
					default:
						itsPhase = 2;
						itsAction = 0;
						break;
					}
					break;
				case 9:
					itsPhase = 6;
					itsAction = 9;
					break;
				}
				break;
			// ゲーム終了処理
			case 9:
				if (Input.GetButtonDown("Exit")) {
					itsPhase = 2;
					itsAction = 0;
				}else if (Input.GetButtonDown("Lift")) {
					itsPhase = 6;
				}
				break;
			// 一般処理
			default:
				itsPhase = 2;
				itsAction = 0;
				break;
			}
			break;
		}
	}

	// 入口記録の確認
	void TestRecordLevel () {
		// Raises the rank only on reaching a recorded level above itsRecordLevel: "01B04" holds
		// rank and deaths, so [3,0] becomes [4,0], while [3,2] becomes [3,0] and the rank stays at
		// 3.
		int theMapLevel;
		int[] theRecordValue;
		int theRecordLevel;
		int theDeathCount;
		theMapLevel = itsMapLevelManager.RefRecordedLevel();
		if (itsRecordLevel < theMapLevel) {
			theRecordValue = UserPrefsManager.GetIntTable("01B04");
			if (theRecordValue != null && 2 <= theRecordValue.Length) {
				theRecordLevel = theRecordValue[0];
				theDeathCount = theRecordValue[1];
				if (theDeathCount == 0) {
					theRecordLevel ++;
					theRecordValue[0] = theRecordLevel;
				}else{
					theDeathCount = 0;
					theRecordValue[1] = theDeathCount;
				}
				itsPlayerRankString = RankStringProvider.GetRankString(theRecordLevel);
				itsPlayerRankDetString = RankStringProvider.GetRankString(theRecordLevel) + " ("+theRecordLevel+","+theDeathCount+")";
			}else{
				// Without a usable record, a fresh [0,0] is stored and the rank text is left
				// empty.
				theRecordValue = new int[2];
				theRecordValue[0] = 0;
				theRecordValue[1] = 0;
				itsPlayerRankString = string.Empty;
				itsPlayerRankDetString = " (0,0)";
			}
			UserPrefsManager.SetIntTable("01B04", theRecordValue);
			itsRecordLevel = theMapLevel;
		}
		return;
	}

	// フィールドの描画
	public virtual void OnGUI () {
		// Draws in the coordinate space set by itsGuiMatrix: a 200 by 555 console to the right of
		// a 600 wide field.
		GUI.matrix = itsGuiMatrix;
		GUI.BeginGroup(new Rect(600,0,200,555));
		GUI.DrawTexture(new Rect(0,0,200,555), itsConsolePicture);
		// Holding "r" adds the rank and death count from "01B04" to the rank line.
		if (Input.GetKey("r")) {
			GUI.Label(new Rect(  1,  5, 198, 12), itsPlayerRankDetString, itsHeaderStyle);
		}else{
			GUI.Label(new Rect(  1,  5, 198, 12), itsPlayerRankString, itsHeaderStyle);
		}
		GUI.Label(new Rect(  1, 17, 198, 12), itsPlayerNameString, itsHeaderStyle);
		GUI.Label(new Rect( 20, 40, 185, 15), "現在位置", itsLabelStyle);
		GUI.Label(new Rect(  5, 55, 175, 30), itsMapLevelString, itsConsoleStyle);
		GUI.Label(new Rect( 20, 90, 185, 15), "最高到達", itsLabelStyle);
		GUI.Label(new Rect(  5,105, 175, 30), itsTopLevelString, (itsTopLevel != itsRecordLevel)? itsConsoleDimStyle : itsConsoleStyle);
		GUI.Label(new Rect( 20,170, 185, 15), "プレイヤーレベル", itsLabelStyle);
		GUI.Label(new Rect(  5,185, 175, 30), itsPlayerLevelString, itsConsoleStyle);
		GUI.Label(new Rect( 20,220, 185, 15), "次のレベルまで", itsLabelStyle);
		GUI.Label(new Rect(  5,235, 175, 30), itsPlayerPointString, itsConsoleStyle);
		GUI.Label(new Rect( 20,270, 185, 15), "被害", itsLabelStyle);
		// Damage turns red once life is 3 or less.
		GUI.Label(new Rect(  5,285, 175, 30), itsPlayerLifeString, (3 < itsPlayerLife)? itsConsoleStyle : itsConsoleRedStyle);
		GUI.Label(new Rect( 20,320, 185, 15), "持ち上げ可能", itsLabelStyle);
		GUI.Label(new Rect(  5,335, 175, 30), itsPlayerPowerString, itsConsoleStyle);
		GUI.Label(new Rect( 20,370, 185, 15), "歩いた距離", itsLabelStyle);
		GUI.Label(new Rect(  5,385, 175, 30), itsPlayerStepString, itsConsoleStyle);
		if (0 < itsLuckyType) {
			GUI.Label(new Rect( 20,450, 185, 15), "プレイヤーレベル＋１", itsLuckyLabelStyle);
			GUI.Label(new Rect(  5,465, 175, 30), itsLuckyStepString, itsLuckyStyle);
		}
		GUI.EndGroup();
		// Help buttons only react in phase 2; phase 5 shows help with itsAction 1 or 2 choosing
		// the picture.
		switch (itsPhase) {
		// プレイヤーの操作開始：
		case 2:
			if (GUI.Button(new Rect(615,520,80,25), "操作説明", itsButtonStyle)) {
				itsPhase = 5;
				itsAction = 1;
			}
			if (GUI.Button(new Rect(705,520,80,25), "項目説明", itsButtonStyle)) {
				itsPhase = 5;
				itsAction = 2;
			}
			break;
		case 3:
		case 4:
			// Drawn so the console looks the same, but clicks are ignored while an action or
			// battle runs.
			GUI.Button(new Rect(615,520,80,25), "操作説明", itsButtonStyle);
			GUI.Button(new Rect(705,520,80,25), "項目説明", itsButtonStyle);
			break;
		case 5:
			GUI.DrawTexture(new Rect(0,0,600,600), itsHelpBkPicture);
			GUI.BeginGroup(new Rect(5,5,590,590));
			GUI.DrawTexture(new Rect(0,0,600,600), (itsAction == 1)? itsHelpG1Picture : itsHelpG2Picture);
			GUI.EndGroup();
			if (GUI.Button(new Rect(500,555,80,25), "戻る", itsButtonStyle)) {
				itsPhase = 2;
				itsAction = 0;
			}
			break;
		}
		// ゲーム終了確認
		if (itsPhase == 4 && itsAction == 9) {
			GUI.DrawTexture(new Rect(140,200,320,200), itsExitAlartPicture);
		}
	}

	// フィールドのロード
	void LoadField (bool theResumeFlag) {
		// LevelLoad must fill the table before PosToCell is used below; level, top and recorded
		// level come from MapLevelManager.
		int[] theResumeValue;
		// 全セルの描画
		itsMapLevelManager.LevelLoad(itsGameTable, theResumeFlag);
		itsMapLevel = itsMapLevelManager.RefCurrentLevel();
		itsMapLevelString = itsMapLevel.ToString() + " 階";
		itsTopLevel = itsMapLevelManager.RefHighLevel();
		itsTopLevelString = itsTopLevel.ToString() + " 階";
		itsRecordLevel = itsMapLevelManager.RefRecordedLevel();
		itsPlayerNameString = UserPrefsManager.GetStringEntry("EntryName", "?");
		// プレイヤーのロード
		theResumeValue = UserPrefsManager.GetIntTable("01B01");
		// Needs at least nine values; SavePlayer writes a tenth that is not read back.
		if (theResumeValue != null && 9 <= theResumeValue.Length) {
			itsPlayerPosX = theResumeValue[0];
			itsPlayerPosZ = theResumeValue[1];
			itsPlayerDir = theResumeValue[2];
			itsPlayerStat = theResumeValue[3];
			itsPlayerLevel = theResumeValue[4];
			itsPlayerPoint = theResumeValue[5];
			itsPlayerLife = theResumeValue[6];
			itsPlayerPower = theResumeValue[7];
			itsPlayerStep = theResumeValue[8];
		}else{
			itsPlayerPosX = 5;
			itsPlayerPosZ = 5;
			itsPlayerDir = 0;
			itsPlayerStat = 1;
			itsPlayerLevel = 1;
			itsPlayerPoint = 0;
			itsPlayerLife = 10;
			itsPlayerPower = 0;
			itsPlayerStep = 0;
		}
		itsPlayerLevelString = itsPlayerLevel.ToString() + " 階";
		// Example: 30 points shows "70 / 100", life 7 shows "3 / 10", power 12 shows "2.4" lifts.
		itsPlayerPointString = (100 - itsPlayerPoint).ToString() + " / 100";
		itsPlayerLifeString = (10 - itsPlayerLife).ToString() + " / 10";
		itsPlayerPowerString = (itsPlayerPower * 0.2f).ToString("F1") + " 回";
		itsPlayerStepString = itsPlayerStep.ToString() + " 歩";
		itsPlayerCell = PosToCell(itsPlayerPosX, itsPlayerPosZ);
		itsPlayerCell.SetPlayerStatus(itsPlayerStat, itsPlayerDir);
		// ラッキーイベントのロード
		theResumeValue = UserPrefsManager.GetIntTable("01B03");
		if (theResumeValue != null && 2 <= theResumeValue.Length) {
			itsLuckyType = theResumeValue[0];
			itsLuckyStep = theResumeValue[1];
			// Only lucky type 1 grants the extra level.
			itsLuckyLevel = (itsLuckyType == 1)? 1 : 0;
			itsLuckyStepString = itsLuckyStep.ToString() + " 歩";
		}else{
			itsLuckyType = 0;
			itsLuckyStep = 0;
			itsLuckyLevel = 0;
			itsLuckyStepString = string.Empty;
		}
		// プレイヤー記録のロード
		theResumeValue = UserPrefsManager.GetIntTable("01B04");
		if (theResumeValue != null && 2 <= theResumeValue.Length) {
			itsPlayerRankString = RankStringProvider.GetRankString(theResumeValue[0]);
			itsPlayerRankDetString = RankStringProvider.GetRankString(theResumeValue[0]) + " ("+theResumeValue[0]+","+theResumeValue[1]+")";
		}else{
			itsPlayerRankString = string.Empty;
			itsPlayerRankDetString = string.Empty;
		}
		// プレイヤー前方のフォグ再描画
		WatchNext();
	}

	// プレイヤーのセーブ
	void SavePlayer () {
		// Saves the live player to "01B01" in the order LoadField reads, with a trailing 0, and
		// the lucky event to "01B03" as type then steps.
		int[] theResumeValue;
		theResumeValue = new int[10];
		theResumeValue[0] = itsPlayerPosX;
		theResumeValue[1] = itsPlayerPosZ;
		theResumeValue[2] = itsPlayerDir;
		theResumeValue[3] = itsPlayerStat;
		theResumeValue[4] = itsPlayerLevel;
		theResumeValue[5] = itsPlayerPoint;
		theResumeValue[6] = itsPlayerLife;
		theResumeValue[7] = itsPlayerPower;
		theResumeValue[8] = itsPlayerStep;
		theResumeValue[9] = 0;
		UserPrefsManager.SetIntTable("01B01", theResumeValue);
		theResumeValue = new int[2];
		theResumeValue[0] = itsLuckyType;
		theResumeValue[1] = itsLuckyStep;
		UserPrefsManager.SetIntTable("01B03", theResumeValue);
	}

	// プレイヤーの方向変更
	void TurnDirection () {
		AimDirection(itsMoveDir);
	}

	// プレイヤーの方向指定
	void AimDirection (int theDirection) {
		// Used by turning and by BattleAction, which turns the player toward an enemy that shot
		// and missed.
		itsPlayerDir = theDirection;
		itsPlayerCell.SetPlayerStatus(itsPlayerStat, itsPlayerDir);
		WatchNext();
	}

	// プレイヤーの移動
	bool MoveNext () {
		// Moves one cell only onto class 1 cells; the border cells BuildCellMap makes are class 0,
		// so the player stays inside. The new cell is marked before the old one is cleared.
		GameCellController theNextCell = null;
		bool issMoveOk;
		issMoveOk = false;
		theNextCell = PosToNext(itsPlayerPosX, itsPlayerPosZ, itsPlayerDir);
		if (theNextCell.itsClass == 1) {
			// 移動先のセル情報を取得
			theNextCell.SetPlayerStatus(itsPlayerStat, itsPlayerDir);
			// 移動前のセル情報をクリア
			itsPlayerCell.SetPlayerStatus(0, 0);
			// プレイヤーのセルを取得
			itsPlayerCell = theNextCell;
			// プレイヤーの座標を取得
			itsPlayerPosX = itsPlayerCell.itsPosX;
			itsPlayerPosZ = itsPlayerCell.itsPosZ;
			// プレイヤー前方のフォグ再描画
			WatchNext();
			issMoveOk = true;
		}
		return issMoveOk;
	}

	// プレイヤー前方のフォグ再描画
	void WatchNext () {
		PosToNext(itsPlayerPosX, itsPlayerPosZ, itsPlayerDir).ClearFog();
	}

	// プレイヤーの持上げ（立位）
	bool LiftUp () {
		// Needs at least 5 power and a block (class 2, type 0) ahead; the block becomes floor and
		// the player switches to status 2.
		GameCellController theNextCell = null;
		bool issUpOk;
		issUpOk = false;
		if (4 < itsPlayerPower) {
			theNextCell = PosToNext(itsPlayerPosX, itsPlayerPosZ, itsPlayerDir);
			if (theNextCell.itsClass == 2 && theNextCell.itsType == 0) {
				itsPlayerPower -= 5;
				itsPlayerPowerString = (itsPlayerPower * 0.2f).ToString("F1") + " 回";
				theNextCell.SetCellType(1, 0, 0, false);
				itsPlayerStat = 2;
				// プレイヤーのセル情報を更新
				itsPlayerCell.SetPlayerStatus(itsPlayerStat, itsPlayerDir);
				issUpOk = true;
			}
		}
		return issUpOk;
	}

	// プレイヤーの持上げ（座位）
	void LiftDown () {
		// Only empty floor (class 1, type 0) ahead can take the block back; it turns into a block
		// again and status returns to 1.
		GameCellController theNextCell = null;
		theNextCell = PosToNext(itsPlayerPosX, itsPlayerPosZ, itsPlayerDir);
		if (theNextCell.itsClass == 1 && theNextCell.itsType == 0) {
			theNextCell.SetCellType(2, 0, 0, false);
			itsPlayerStat = 1;
			// プレイヤーのセル情報を更新
			itsPlayerCell.SetPlayerStatus(itsPlayerStat, itsPlayerDir);
		}
	}

	// バトルアクション
	int BattleAction (int theActionType) {
		// Returns 0 while the battle is still running, 8 when it ended with the player alive, 9
		// when the player was destroyed or the phase was unknown.
		int theResult;
		theResult = 0;
		// A nonzero type only sets up state and returns 0; the battle itself runs on later calls
		// with 0.
		if (0 < theActionType) {
			itsBattleRange = 0;
			itsBattleIndex = 3;
			switch (theActionType) {
			// 方向一致
			case 1:
				itsBattleDir = itsPlayerDir;
				itsBattleStat[itsBattleDir] = 0;
				itsBattleDirCount = 1;
				itsBattlePhase = 11;
				break;
			// 方向一致・直交方向
			case 2:
				// After a move only the two sides are searched: facing 1 or 3 leaves 0 and 2 open
				// and marks the others 9, and facing 0 or 2 does the reverse.
				itsBattleDir = Random.Range(0, 4);
				if (0 < itsPlayerDir % 2) {
					itsBattleStat[0] = 0;
					itsBattleStat[1] = 9;
					itsBattleStat[2] = 0;
					itsBattleStat[3] = 9;
				}else{
					itsBattleStat[0] = 9;
					itsBattleStat[1] = 0;
					itsBattleStat[2] = 9;
					itsBattleStat[3] = 0;
				}
				itsBattleDirCount = 2;
				itsBattlePhase = 1;
				break;
			// 正面方向
			case 3:
				itsBattleDir = itsPlayerDir;
				itsBattleStat[itsBattleDir] = 0;
				itsBattleDirCount = 1;
				itsBattlePhase = 21;
				break;
			// 全方向
			default:
				// Entry search: all four directions open, starting from a random one.
				itsBattleDir = Random.Range(0, 4);
				itsBattleStat[0] = 0;
				itsBattleStat[1] = 0;
				itsBattleStat[2] = 0;
				itsBattleStat[3] = 0;
				itsBattleDirCount = 4;
				itsBattlePhase = 1;
				break;
			}
		}else{
			switch (itsBattlePhase) {
			// 射角のサーチ
			case 1:
				// Cycles the directions outward: index starts at 3, so the first pass wraps it to
				// 0 and sets range 1, and range grows by one after each round of four.
				while (itsBattlePhase == 1) {
					if (0 < itsBattleDirCount) {
						itsBattleDir = (itsBattleDir + 1) % 4;
						if (3 < ++itsBattleIndex) {
							itsBattleIndex = 0;
							++itsBattleRange;
						}
						if (itsBattleStat[itsBattleDir] < 6) {
							// 2 means an enemy not facing along the search direction, which fires
							// first; 1, 8 and 9 close the direction; 0 is floor, so that direction
							// is tried farther out next round.
							switch (TestTarget()) {
							// 攻撃目標が有効：
							case 2:
								itsBattlePhase = 2;
								break;
							// 攻撃目標が無効：
							case 1:
								itsBattleStat[itsBattleDir] = 7;
								-- itsBattleDirCount;
								break;
							// 攻撃目標が存在しない：
							case 8:
								itsBattleStat[itsBattleDir] = 8;
								-- itsBattleDirCount;
							break;
							// 攻撃目標が対象外：
							case 9:
								itsBattleStat[itsBattleDir] = 9;
								-- itsBattleDirCount;
							break;
							}
						}
					}else{
						// Once every direction is closed, the player fires ahead only if the enemy
						// there was marked 7.
						itsBattleDir = itsPlayerDir;
						if (itsBattleStat[itsBattleDir] == 7) {
							itsBattleRange = 0;
							itsBattlePhase = 11;
						}else{
							theResult = 8;
							itsBattlePhase = 99;
						}
						break;
					}
				}
				break;
			// 射撃処理
			case 2:
				BeamEnemy();
				itsBattlePhase = 3;
				break;
			// 射撃の待機：
			case 3:
				if (! itsBeamInstance) {
					if (HitPlayer()) {
						DestroyPlayer();
						itsBattlePhase = 4;
					}else{
						// The enemy missed or left the player alive, so the player turns and
						// returns fire.
						AimDirection(itsBattleDir);
						itsBattlePhase = 5;
					}
				}
				break;
			// 被害の待機：
			case 4:
				if (! itsExplosionInstance) {
					theResult = 9;
					itsBattlePhase = 99;
				}
				break;
			// 射撃処理
			case 5:
				BeamPlayer();
				itsBattlePhase = 6;
				break;
			// 射撃の待機：
			case 6:
				if (! itsBeamInstance) {
					if (HitEnemy()) {
						DestroyEnemy();
						itsBattlePhase = 7;
					}else{
						// A surviving enemy closes that direction for the rest of this search.
						itsBattleStat[itsBattleDir] = 6;
						-- itsBattleDirCount;
						itsBattlePhase = 1;
					}
				}
				break;
			// 射撃の待機：
			case 7:
				if (! itsExplosionInstance) {
					// Back to the search with the same direction still open, so it is tried again
					// farther out.
					itsBattlePhase = 1;
				}
				break;
			// 射角のサーチ
			case 11:
				// Forward attack: the first enemy ahead is shot whatever way it faces; a block,
				// the border or the grid edge ends the battle.
				while (itsBattlePhase == 11) {
					++ itsBattleRange;
					switch (TestTarget()) {
					// 攻撃目標が有効
					case 1:
					case 2:
						itsBattlePhase = 15;
						break;
					// 攻撃目標が対象外：
					case 8:
					case 9:
						theResult = 8;
						itsBattlePhase = 99;
						break;
					}
				}
				break;
			// 射撃処理
			case 15:
				BeamPlayer();
				itsBattlePhase = 16;
				break;
			// 射撃の待機：
			case 16:
				if (! itsBeamInstance) {
					if (HitEnemy()) {
						DestroyEnemy();
						itsBattlePhase = 17;
					}else{
						theResult = 8;
						itsBattlePhase = 99;
					}
				}
				break;
			// 射撃の待機：
			case 17:
				if (! itsExplosionInstance) {
					// After a kill, the line ahead keeps being checked through phase 21.
					itsBattlePhase = 21;
				}
				break;
			// 射角のサーチ
			case 21:
				// Farther along the line, an enemy not facing along it fires first, while one
				// facing along it is shot by the player.
				while (itsBattlePhase == 21) {
					++ itsBattleRange;
					switch (TestTarget()) {
					// 逆方向の敵
					case 2:
						itsBattlePhase = 22;
						break;
					// 同方向の味方
					case 1:
						itsBattlePhase = 25;
						break;
					// 攻撃目標が対象外：
					case 8:
					case 9:
						theResult = 8;
						itsBattlePhase = 99;
						break;
					}
				}
				break;
			// 射撃処理
			case 22:
				BeamEnemy();
				itsBattlePhase = 23;
				break;
			// 射撃の待機：
			case 23:
				if (! itsBeamInstance) {
					if (HitPlayer()) {
						DestroyPlayer();
						itsBattlePhase = 24;
					}else{
						itsBattlePhase = 25;
					}
				}
				break;
			// 被害の待機：
			case 24:
				if (! itsExplosionInstance) {
					theResult = 9;
					itsBattlePhase = 99;
				}
				break;
			// 射撃処理
			case 25:
				BeamPlayer();
				itsBattlePhase = 26;
				break;
			// 射撃の待機：
			case 26:
				if (! itsBeamInstance) {
					if (HitEnemy()) {
						DestroyEnemy();
						itsBattlePhase = 27;
					}else{
						theResult = 8;
						itsBattlePhase = 99;
					}
				}
				break;
			// 射撃の待機：
			case 27:
				if (! itsExplosionInstance) {
					itsBattlePhase = 21;
				}
				break;
			// ロジック異常
			default:
				// An unknown phase ends the battle as if the player were destroyed.
				print("Incorrect BattlePhase " + itsBattlePhase);
				theResult = 9;
				break;
			}
		}
		return theResult;
	}

	// 攻撃目標の捕捉
	int TestTarget () {
		// Looks at the cell itsBattleRange steps away in itsBattleDir: 0 floor, 1 enemy facing
		// along the search direction, 2 other enemy, 8 block, 9 border or outside 1 to 24.
		int theIndex;
		int theResult;
		itsBattleTarget = null;
		theResult = 0;
		switch (itsBattleDir) {
		case 0:
			theIndex = itsPlayerPosZ + itsBattleRange;
			// Only indexes 1 to 24 are looked up; for example z 5 searching -z at range 5 gives 0,
			// which yields 9.
			if (theIndex < 25)
				itsBattleTarget = PosToCell(itsPlayerPosX, theIndex);
			break;
		case 1:
			theIndex = itsPlayerPosX + itsBattleRange;
			if (theIndex < 25)
				itsBattleTarget = PosToCell(theIndex, itsPlayerPosZ);
			break;
		case 2:
			theIndex = itsPlayerPosZ - itsBattleRange;
			if (0 < theIndex)
				itsBattleTarget = PosToCell(itsPlayerPosX, theIndex);
			break;
		case 3:
			theIndex = itsPlayerPosX - itsBattleRange;
			if (0 < theIndex)
				itsBattleTarget = PosToCell(theIndex, itsPlayerPosZ);
			break;
		default:
			break;
		}
		if (itsBattleTarget) {
			switch (itsBattleTarget.itsClass) {
			case 2:
				if (0 < itsBattleTarget.itsType) {
					if (itsBattleTarget.itsDirection == itsBattleDir) {
						theResult = 1;
					}else{
						theResult = 2;
					}
				}else{
					theResult = 8;
				}
				break;
			case 0:
				theResult = 9;
				break;
			}
		}else{
			theResult = 9;
		}
		return theResult;
	}

	// プレイヤー側照準追尾
	void BeamPlayer () {
		// Clears fog along the line before the beam flies; the player cell is passed first and the
		// target second, and BeamEnemy swaps them.
		FogClear();
		itsBeamInstance = (GameObject)Instantiate(itsBeamP);
		itsBeamInstance.GetComponent<BeamAction>().SetTarget(itsPlayerCell, itsBattleTarget);
	}

	// 敵側照準追尾
	void BeamEnemy () {
		FogClear();
		itsBeamInstance = (GameObject)Instantiate(itsBeamE);
		itsBeamInstance.GetComponent<BeamAction>().SetTarget(itsBattleTarget, itsPlayerCell);
	}

	// 射線区間のフォグ解除
	void FogClear () {
		// Only straight lines are handled; cells strictly between the two ends are cleared, so
		// (5,5) to (5,9) clears z 6, 7 and 8.
		int theStartX;
		int theStartZ;
		int theEndX;
		int theEndZ;
		int theIndex;
		GameCellController theBlockCell = null;
		theStartX = itsPlayerCell.itsPosX;
		theStartZ = itsPlayerCell.itsPosZ;
		theEndX = itsBattleTarget.itsPosX;
		theEndZ = itsBattleTarget.itsPosZ;
		if (theStartX == theEndX) {
			if (theStartZ < theEndZ) {
				for (theIndex = theStartZ + 1; theIndex < theEndZ; ++theIndex) {
					theBlockCell = PosToCell(theStartX, theIndex);
					if (theBlockCell.itsFogMode)
						theBlockCell.SetFogMode(false);
				}
			}else{
				for (theIndex = theEndZ + 1; theIndex < theStartZ; ++theIndex) {
					theBlockCell = PosToCell(theStartX, theIndex);
					if (theBlockCell.itsFogMode)
						theBlockCell.SetFogMode(false);
				}
			}
		}else if (theStartZ == theEndZ) {
			if (theStartX < theEndX) {
				for (theIndex = theStartX + 1; theIndex < theEndX; ++theIndex) {
					theBlockCell = PosToCell(theIndex, theStartZ);
					if (theBlockCell.itsFogMode)
						theBlockCell.SetFogMode(false);
				}
			}else{
				for (theIndex = theEndX + 1; theIndex < theStartX; ++theIndex) {
					theBlockCell = PosToCell(theIndex, theStartZ);
					if (theBlockCell.itsFogMode)
						theBlockCell.SetFogMode(false);
				}
			}
		}
	}

	// プレイヤーの被弾
	bool HitPlayer () {
		// Damage is floor level plus enemy type minus player level and lucky level, at least 1:
		// floor 3, type 2, level 4, lucky 1 gives 0, so 1 is taken.
		bool issDestroyOk;
		issDestroyOk = false;
		itsPlayerLife -= Mathf.Max((itsMapLevel + itsBattleTarget.itsType) - (itsPlayerLevel + itsLuckyLevel) , 1);
		if (itsPlayerLife < 1) {
			itsPlayerLife = 0;
			issDestroyOk = true;
		}
		itsPlayerLifeString = (10 - itsPlayerLife).ToString() + " / 10";
		return issDestroyOk;
	}

	// 敵の被弾
	bool HitEnemy () {
		// A hit lands only while the gap minus the lucky level is below 4: floor 5, type 3, level
		// 4 gives 4, which misses unless lucky. Points reset to 0 on level up, so 98 plus 4 loses
		// the surplus.
		int theDamage;
		theDamage = (itsMapLevel + itsBattleTarget.itsType) - itsPlayerLevel;
		if ((theDamage - itsLuckyLevel) < 4) {
			if (0 < theDamage) {
				itsPlayerPoint += theDamage;
				if (99 < itsPlayerPoint) {
					itsPlayerLevel += 1;
					itsPlayerPoint = 0;
					itsPlayerLevelString = itsPlayerLevel.ToString() + " 階";
					StartCoroutine_Auto(LevelUpChime());
				}
				itsPlayerPointString = (100 - itsPlayerPoint).ToString() + " / 100";
			}
			if (itsPlayerPower < 150) {
				itsPlayerPower += 1;
				itsPlayerPowerString = (itsPlayerPower * 0.2f).ToString("F1") + " 回";
			}
			return true;
		}
		return false;
	}

	// レベルアップチャイム
	IEnumerator LevelUpChime(){
		// Delays the chime half a second so it follows the explosion sound.
		yield return new WaitForSeconds (0.5f);
		itsAudio.PlayOneShot(itsLevelupSoundClip, itsLevelupSoundVolume);
	}

	// プレイヤの撃破処理
	void DestroyPlayer () {
		// Adds one death to "01B04", or starts it at [0,1], which TestRecordLevel later uses to
		// decide on a rank rise.
		int[] theRecordValue;
		itsPlayerCell.SetPlayerStatus(0, 0);
		itsExplosionInstance = (GameObject)Instantiate(itsExplosionP,  itsPlayerCell.transform.position + Vector3.up, Quaternion.identity);
		Instantiate(itsExplosionI,  itsPlayerCell.transform.position + Vector3.up, Quaternion.identity);
		theRecordValue = UserPrefsManager.GetIntTable("01B04");
		if (theRecordValue != null && 2 <= theRecordValue.Length) {
			theRecordValue[1] += 1;
			itsPlayerRankString = RankStringProvider.GetRankString(theRecordValue[0]);
			itsPlayerRankDetString = RankStringProvider.GetRankString(theRecordValue[0]) + " ("+theRecordValue[0]+","+theRecordValue[1]+")";
		}else{
			theRecordValue = new int[2];
			theRecordValue[0] = 0;
			theRecordValue[1] = 1;
			itsPlayerRankString = string.Empty;
			itsPlayerRankDetString = " (0,1)";
		}
		UserPrefsManager.SetIntTable("01B04", theRecordValue);
		return;
	}

	// 敵の撃破処理
	void DestroyEnemy () {
		// The enemy's cell becomes plain floor before the explosion is spawned on it.
		itsBattleTarget.SetCellType(1, 0, 0, false);
		itsExplosionInstance = (GameObject)Instantiate(itsExplosionE, itsBattleTarget.transform.position + Vector3.up, Quaternion.identity);
		Instantiate(itsExplosionI, itsBattleTarget.transform.position + Vector3.up, Quaternion.identity);
	}

	// フォグイベント
	void LuckyEvent () {
		// Grants 100 moves of one extra level and consumes the cell.
		itsPlayerCell.SetCellType(1, 0, 0, false);
		Instantiate(itsLuckyEffect, itsPlayerCell.transform.position + Vector3.up, Quaternion.identity);
		itsLuckyType = 1;
		itsLuckyStep = 100;
		itsLuckyLevel = 1;
		itsLuckyStepString = itsLuckyStep.ToString() + " 歩";
		return;
	}

	// 次セルの取得
	GameCellController PosToNext (int thePosX, int thePosZ, int theDirection) {
		// Returns null for a direction outside 0 to 3.
		GameCellController theNextCell = null;
		switch (theDirection) {
		case 0:
			theNextCell = PosToCell(thePosX, thePosZ + 1);
			break;
		case 1:
			theNextCell = PosToCell(thePosX + 1, thePosZ);
			break;
		case 2:
			theNextCell = PosToCell(thePosX, thePosZ - 1);
			break;
		case 3:
			theNextCell = PosToCell(thePosX - 1, thePosZ);
			break;
		default :
			theNextCell = null;
			break;
		}
		return theNextCell;
	}

	// セルの取得
	GameCellController PosToCell (int thePosX, int thePosZ) {
		// Callers keep x and z within 0 to 25, which makes the index range 0 to 675.
		return itsGameTable[PosToIndex(thePosX, thePosZ)];
	}

	// インデックスの取得
	int PosToIndex (int thePosX, int thePosZ) {
		// Example: (5,5) gives 5 times 26 plus 5, index 135.
		return (thePosX * 26) + thePosZ;
	}

	// セルマップの構築
	public virtual void BuildCellMap () {
		// Fills the table in the same x-then-z order PosToIndex uses: border cells are class 0
		// with a type chosen per edge and corner, and interior cells are fogged class 1 floor.
		int theIndexX;
		int theIndexZ;
		itsGameTable = new GameCellController[676];
		int theIndex = 0;
		BuildGameCell(0, 0, theIndex, 0, 5, 0, false);
		theIndex++;
		for (theIndexZ = 1; theIndexZ < 25; ++ theIndexZ) {
			BuildGameCell(0, theIndexZ, theIndex, 0, 3, 0, false);
			theIndex++;
		}
		BuildGameCell(0, 25, theIndex, 0, 0, 0, false);
		theIndex++;
		for (theIndexX = 1; theIndexX < 25; ++ theIndexX) {
			BuildGameCell(theIndexX, 0, theIndex, 0, 6, 0, false);
			theIndex++;
			for (theIndexZ = 1; theIndexZ < 25; ++ theIndexZ) {
				BuildGameCell(theIndexX, theIndexZ, theIndex, 1, 0, 0, true);
				theIndex++;
			}
			BuildGameCell(theIndexX, 25, theIndex, 0, 1, 0, false );
			theIndex++;
		}
		BuildGameCell(25, 0, theIndex, 0, 7, 0, false);
		theIndex++;
		for (theIndexZ = 1; theIndexZ < 25; ++ theIndexZ) {
			BuildGameCell(25, theIndexZ, theIndex, 0, 4, 0, false);
			theIndex++;
		}
		BuildGameCell(25, 25, theIndex, 0, 2, 0, false);
		theIndex++;
	}

	// ゲームセルの構築
	void BuildGameCell (int theIndexX, int theIndexZ, int theIndexT, int theClass, int theType, int theDirection, bool theFogMode) {
		// The 12.5 offset centres the 26 by 26 grid on this object's origin; the name encodes x
		// and z as two digits each.
		GameObject theCell = null;
		theCell = (GameObject)Instantiate(itsGameCell,  new Vector3(theIndexX - 12.5f,0,theIndexZ - 12.5f), Quaternion.identity);
		theCell.name = "GameCell" + theIndexX.ToString("D2") + theIndexZ.ToString("D2");
		theCell.transform.parent = transform;
		itsGameTable[theIndexT] = theCell.GetComponent<GameCellController>();
		itsGameTable[theIndexT].itsPosX = theIndexX;
		itsGameTable[theIndexT].itsPosZ = theIndexZ;
		itsGameTable[theIndexT].SetCellType(theClass, theType, theDirection, theFogMode);
	}

	// セルマップの破棄
	public virtual void DestroyCellMap () {
		// Leaves the table null, so BuildCellMap must run again before any cell lookup.
		foreach (GameCellController theCell in itsGameTable) {
			DestroyImmediate(theCell.gameObject);
		}
		itsGameTable = null;
	}

	// ＧＵＩマトリックス の更新
	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
	{
		// Replaces the matrix that Start took from ScreenManager; OnGUI applies it from the next
		// frame.
		itsGuiMatrix = theGuiMatrix;
	}
}
