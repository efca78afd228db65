/*
 * Runs the title menu where the player picks one of nine save entries, renames or erases it, reads
 * help pages, and then starts the game or quits. Start is a coroutine that fades the menu in and
 * sets itsPhase to 1. It then polls until Update moves itsPhase to 7 (start) or 9 (exit). Update
 * and OnGUI turn keyboard and button input into phase changes, and OnGUI draws the screen that
 * matches the current phase. GetPlayerInfo rebuilds the side-console strings from stored int
 * tables whenever the selected entry changes or is erased.
 */
using UnityEngine;
using System;
using System.Collections;
 
[Serializable]
public class EntranceHallManager : MonoBehaviour {
    /// <summary>
    /// One TextAsset per help page; GetHelpString indexes it with itsHelpPage, so the array needs
    /// at least one page before the help screen opens.
    /// </summary>
    public TextAsset[] itsHelpTexts;
    public AudioClip itsSelectSoundClip;
    public float itsSelectSoundVolume;
    public AudioClip itsDeleteSoundClip;
    public float itsDeleteSoundVolume;
    public AudioClip itsOpeningSoundClip;
    public float itsOpeningSoundVolume;
    public GUIStyle itsDisplayStyle;
    public GUIStyle itsHiliteStyle;
    public GUIStyle itsDimStyle;
    public GUIStyle itsEditingStyle;
    public GUIStyle itsMessageStyle;
    public GUIStyle itsInformStyle;
    public GUIStyle itsVersionStyle;
    public GUIStyle itsHelpStyle;
    public GUIStyle itsPageLtStyle;
    public GUIStyle itsPageRtStyle;
    public GUIStyle itsButtonStyle;
    public Texture2D itsBlankButtonPicture;
    public Texture2D itsEditFieldPicture;
    public Texture2D itsConsolePicture;
    public TextAsset itsVersionTextData;
    public GUIStyle itsConsoleStyle;
    public GUIStyle itsConsoleDimStyle;
    public GUIStyle itsLabelStyle;
    public GUIStyle itsHeaderStyle;
    public Texture2D itsHelpBkPicture;
    public Texture2D itsHelpE0Picture;
    /// <summary>
    /// Fetched from the same GameObject in Awake, so a UserPrefsManager component must sit beside
    /// this one.
    /// </summary>
    UserPrefsManager itsUserPrefsManager;
    /// <summary>
    /// Selected save slot, kept between 1 and 9 by the Up and Down handling in Update.
    /// </summary>
    int itsCurrentEntry;
    /// <summary>
    /// Screen state shared by Start, Update and OnGUI: 0 before fade-in, 1 entry list, 2 renaming,
    /// 3 erase confirmation, 4 erasing, 5 help text, 6 controls picture, 7 start chosen, 8 loading,
    /// 9 exit chosen, 10 quitting, 11 exit message where the application cannot quit.
    /// </summary>
    int itsPhase;
    int itsHelpPage;
    string itsHelpString;
    string itsPageStringLt;
    string itsPageStringRt;
    /// <summary>
    /// Ten slots so entries 1 to 9 can be indexed directly; slot 0 is never filled or drawn.
    /// </summary>
    string[] itsEntryName;
    /// <summary>
    /// Time.time after which the next erase step in Update may run.
    /// </summary>
    float itsWaitTime;
    string itsVersionText;
    bool isConsoleActive;
    bool isPlayerInfoActive;
    string itsPlayerRankString;
    string itsPlayerRankDetString;
    string itsMapLevelString;
    string itsTopLevelString;
    string itsPlayerLevelString;
    string itsPlayerPointString;
    string itsPlayerLifeString;
    string itsPlayerPowerString;
    string itsPlayerStepString;
    /// <summary>
    /// Chooses the bright or dim style for the top-level line; set by GetPlayerInfo from the
    /// location table.
    /// </summary>
    bool isTopLevelRecord;
    /// <summary>
    /// Applied to GUI.matrix at the start of every OnGUI call, so all rectangles below are in this
    /// layout space rather than raw screen pixels.
    /// </summary>
    Matrix4x4 itsGuiMatrix;
    public virtual void Awake ()  {
        // Compiling every shader up front avoids a stall the first time each one is drawn.
        Shader.WarmupAllShaders();
        itsUserPrefsManager = GetComponent<UserPrefsManager>();
        itsCurrentEntry = 1;
        itsPhase = 0;
        itsHelpPage = 0;
        isPlayerInfoActive = false;
        // The left page label never changes; only the right one is rebuilt, in GetHelpString.
        itsPageStringLt = "page :";
    }
    public virtual IEnumerator Start ()  {
        FaderController theFader;
        int i;
        itsVersionText = itsVersionTextData.text;
        // A positive "Scene" value starts the console at once and resets the value to 0, saved
        // immediately, so the next launch takes the other branch; otherwise the opening sound
        // plays and the console waits until the fade-in ends.
        if (0 < UserPrefsManager.GetIntEntry("Scene", -1)) {
            UserPrefsManager.SetIntEntry("Scene", 0);
            UserPrefsManager.SaveEntries();
            isConsoleActive = true;
            SendMessage("ConsoleStart");
        }
        else {
            isConsoleActive = false;
            StartCoroutine_Auto(PlayOpeningSound());
        }
        itsEntryName = new string[10];
        i = 1;
        // Empty stored names are shown as "nameless", the same placeholder that the rename and
        // erase paths fall back to.
        while (i < 10) {
            itsEntryName[i] = itsUserPrefsManager.GetStringIndexed(i, "EntryName");
            if (itsEntryName[i].Length < 1) {
                itsEntryName[i] = "nameless";
            }
            ++i;
        }
        itsCurrentEntry = itsUserPrefsManager.GetCurrentEntry();
        GetPlayerInfo();
        itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
        // "MenuFader" must be a direct child of this transform, or Find returns null and the fade
        // cannot start.
        yield return new WaitForSeconds(0.1f);
        theFader = transform.Find("MenuFader").GetComponent<FaderController>();
        theFader.StartCoroutine_Auto(theFader.FadeIn());
        // Polls every 0.1 s until the fader reports phase 2, which this loop treats as the end of
        // the fade-in.
        while (theFader.RefPhase() != 2) {
            yield return new WaitForSeconds(0.1f);
        }
        // Clears input state so keys held during the fade are not read as menu commands once phase
        // 1 begins.
        Input.ResetInputAxes();
        if (!isConsoleActive) {
            isConsoleActive = true;
            SendMessage("ConsoleStart");
        }
        // Phases 1 to 6 are all menu screens, so the coroutine stays in this loop until Update
        // sets 7 or 9.
        itsPhase = 1;
        while (itsPhase < 7) {
            yield return new WaitForSeconds(0.1f);
        }
        // Exiting stops the console before the fade-out; starting the game leaves it running.
        if (itsPhase == 9) {
            isConsoleActive = false;
            SendMessage("ConsoleStop");
        }
        theFader.StartCoroutine_Auto(theFader.FadeOut());
        // Fader phase 0 is taken here as the end of the fade-out.
        while (theFader.RefPhase() != 0) {
            yield return new WaitForSeconds(0.1f);
        }
        // Phase 8 has no case in Update or OnGUI, so the menu stops reacting while the level
        // loads. If the chosen entry is still "nameless", the stored EntryName is set to match
        // first.
        if (itsPhase == 7) {
            itsPhase = 8;
            if (itsEntryName[itsCurrentEntry] == "nameless") {
                if (UserPrefsManager.GetStringEntry("EntryName", string.Empty) != "nameless") {
                    UserPrefsManager.SetStringEntry("EntryName", "nameless");
                }
            }
            yield return new WaitForSeconds(0.1f);
            Application.LoadLevel(1);
        }
        else {
            yield return new WaitForSeconds(0.2f);
            // Application.Quit has no effect in the editor or web player, so those switch to phase
            // 11, where OnGUI asks the user to close the window.
            if (Application.isWebPlayer || Application.isEditor) {
                itsPhase = 11;
            }
            else {
                itsPhase = 10;
                yield return new WaitForSeconds(0.1f);
                Application.Quit();
            }
        }
    }
    /// <summary>
    /// Started only when the console did not start at once; the short delay comes before the
    /// opening clip plays on this object's AudioSource.
    /// </summary>
    IEnumerator PlayOpeningSound ()  {
        yield return new WaitForSeconds(0.1f);
        audio.PlayOneShot(itsOpeningSoundClip, itsOpeningSoundVolume);
    }
    /// <summary>
    /// Only phases 1 and 4 use this method; every other screen is driven by buttons in OnGUI.
    /// </summary>
    public virtual void Update ()  {
        switch (itsPhase) {
        case 1:
            // A "Void" press ends handling for the frame, so no other button is checked even if
            // pressed at the same time.
            if (Input.GetButtonDown("Void")) {
                return;
            }
            if (Input.GetButtonDown("Exit")) {
                itsPhase = 9;
            }
            else {
                if (Input.GetButtonDown("Lift")) {
                    itsPhase = 7;
                }
                else {
                    // The new entry is stored with SetCurrentEntry before GetPlayerInfo runs, so
                    // the console shows the newly selected entry. At entry 1 or 9 the press is
                    // ignored and no sound plays.
                    if (Input.GetButtonDown("Up")) {
                        if (1 < itsCurrentEntry) {
                            audio.PlayOneShot(itsSelectSoundClip, itsSelectSoundVolume);
                            --itsCurrentEntry;
                            itsUserPrefsManager.SetCurrentEntry(itsCurrentEntry);
                            GetPlayerInfo();
                        }
                    }
                    else {
                        if (Input.GetButtonDown("Down") && (itsCurrentEntry < 9)) {
                            audio.PlayOneShot(itsSelectSoundClip, itsSelectSoundVolume);
                            ++itsCurrentEntry;
                            itsUserPrefsManager.SetCurrentEntry(itsCurrentEntry);
                            GetPlayerInfo();
                        }
                    }
                }
            }
            break;
        // Erase animation: one character is removed every 0.1 s. When the name becomes empty, the
        // saved data is erased, the console is refreshed and the delete sound plays. After 0.5 s
        // the next pass finds the empty name, restores "nameless" and returns to the list.
        // Example: "Ann" takes three steps, and the third erases the data.
        case 4:
            if (itsWaitTime < Time.time) {
                if (0 < itsEntryName[itsCurrentEntry].Length) {
                    itsEntryName[itsCurrentEntry] = itsEntryName[itsCurrentEntry].Substring(0, (itsEntryName[itsCurrentEntry].Length - 1));
                    if (0 < itsEntryName[itsCurrentEntry].Length) {
                        itsWaitTime = (Time.time + 0.1f);
                    }
                    else {
                        DeleteCurrentEntry();
                        GetPlayerInfo();
                        audio.PlayOneShot(itsDeleteSoundClip, itsDeleteSoundVolume);
                        itsWaitTime = (Time.time + 0.5f);
                    }
                }
                else {
                    itsEntryName[itsCurrentEntry] = "nameless";
                    itsPhase = 1;
                }
            }
            break;
        }
    }
    /// <summary>
    /// Lets other components poll the screen state.
    /// </summary>
    public int RefPhase ()  {
        return itsPhase;
    }
    /// <summary>
    /// Takes effect at the next OnGUI call, which copies the matrix into GUI.matrix.
    /// </summary>
    public void ChangeGuiMatrix (Matrix4x4 theGuiMatrix)  {
        itsGuiMatrix = theGuiMatrix;
    }
    public virtual void OnGUI ()  {
        int i;
        // The console panel is a group at x 600, so its labels use offsets inside the 200 by 555
        // panel.
        GUI.matrix = itsGuiMatrix;
        GUI.BeginGroup(new Rect(600, 0, 200, 555));
        GUI.DrawTexture(new Rect(0, 0, 200, 555), itsConsolePicture);
        // Details appear only after the console has started and GetPlayerInfo has found a location
        // table with at least two values.
        if (isConsoleActive && isPlayerInfoActive) {
            if (itsPhase == 1) {
                // Holding R on the entry list replaces the rank line with the detailed one that
                // appends the two raw rank values.
                if (Input.GetKey(KeyCode.R)) {
                    GUI.Label(new Rect(1, 5, 198, 12), itsPlayerRankDetString, itsHeaderStyle);
                }
                else {
                    GUI.Label(new Rect(1, 5, 198, 12), itsPlayerRankString, itsHeaderStyle);
                }
            }
            else {
                GUI.Label(new Rect(1, 5, 198, 12), itsPlayerRankString, itsHeaderStyle);
            }
            GUI.Label(new Rect(1, 17, 198, 12), itsEntryName[itsCurrentEntry], itsHeaderStyle);
            GUI.Label(new Rect(20, 40, 185, 15), "現在位置", itsLabelStyle);
            GUI.Label(new Rect(5, 55, 175, 30), itsMapLevelString, itsConsoleStyle);
            GUI.Label(new Rect(20, 90, 185, 15), "最高到達", itsLabelStyle);
            GUI.Label(new Rect(5, 105, 175, 30), itsTopLevelString, isTopLevelRecord ? itsConsoleStyle : itsConsoleDimStyle);
            GUI.Label(new Rect(20, 170, 185, 15), "プレイヤーレベル", itsLabelStyle);
            GUI.Label(new Rect(5, 185, 175, 30), itsPlayerLevelString, itsConsoleStyle);
            GUI.Label(new Rect(20, 220, 185, 15), "次のレベルまで", itsLabelStyle);
            GUI.Label(new Rect(5, 235, 175, 30), itsPlayerPointString, itsConsoleStyle);
            GUI.Label(new Rect(20, 270, 185, 15), "被害", itsLabelStyle);
            GUI.Label(new Rect(5, 285, 175, 30), itsPlayerLifeString, itsConsoleStyle);
            GUI.Label(new Rect(20, 320, 185, 15), "持ち上げ可能", itsLabelStyle);
            GUI.Label(new Rect(5, 335, 175, 30), itsPlayerPowerString, itsConsoleStyle);
            GUI.Label(new Rect(20, 370, 185, 15), "歩いた距離", itsLabelStyle);
            GUI.Label(new Rect(5, 385, 175, 30), itsPlayerStepString, itsConsoleStyle);
        }
        GUI.EndGroup();
        // The version line shows on phases 1 to 5 and is hidden on the controls picture and after
        // leaving the menu.
        if ((0 < itsPhase) && (itsPhase < 6)) {
            GUI.Label(new Rect(450, 125, 150, 20), itsVersionText, itsVersionStyle);
        }
        switch (itsPhase) {
        case 1:
            // Rows are 28 units apart, from y = 150 for entry 1 to y = 374 for entry 9. The ">"
            // marker and highlight style mark the selected entry.
            for (i = 1; i < 10; ++i) {
                if (i == itsCurrentEntry) {
                    GUI.Label(new Rect(80, ((i * 28) + 122), 20, 25), ">", itsHiliteStyle);
                    GUI.Label(new Rect(100, ((i * 28) + 122), 40, 25), i.ToString("D"), itsHiliteStyle);
                    GUI.Label(new Rect(140, ((i * 28) + 122), 420, 25), itsEntryName[i], itsHiliteStyle);
                }
                else {
                    GUI.Label(new Rect(100, ((i * 28) + 122), 40, 25), i.ToString("D"), itsDisplayStyle);
                    GUI.Label(new Rect(140, ((i * 28) + 122), 420, 25), itsEntryName[i], itsDisplayStyle);
                }
            }
            // These buttons only change itsPhase. The help button also loads text for itsHelpPage,
            // which is not reset here, so help reopens on the last page viewed.
            if (GUI.Button(new Rect(615, 480, 80, 25), "名前変更", itsButtonStyle)) {
                itsPhase = 2;
            }
            if (GUI.Button(new Rect(705, 480, 80, 25), "名前消去", itsButtonStyle)) {
                itsPhase = 3;
            }
            if (GUI.Button(new Rect(615, 520, 80, 25), "操作説明", itsButtonStyle)) {
                itsPhase = 6;
            }
            if (GUI.Button(new Rect(705, 520, 80, 25), "説明", itsButtonStyle)) {
                itsPhase = 5;
                GetHelpString();
            }
            break;
        case 2:
            for (i = 1; i < 10; ++i) {
                if (i == itsCurrentEntry) {
                    GUI.Label(new Rect(80, ((i * 28) + 122), 20, 25), "?", itsHiliteStyle);
                    GUI.Label(new Rect(100, ((i * 28) + 122), 40, 25), i.ToString("D"), itsHiliteStyle);
                    GUI.DrawTexture(new Rect(130, ((i * 28) + 122), 420, 25), itsEditFieldPicture);
                    // TextField caps input at 20 characters and writes straight into itsEntryName,
                    // so the list shows edits live. Nothing is stored until the finish button is
                    // pressed.
                    itsEntryName[i] = GUI.TextField(new Rect(140, ((i * 28) + 122), 420, 25), itsEntryName[i], 20, itsEditingStyle);
                }
                else {
                    GUI.Label(new Rect(100, ((i * 28) + 122), 40, 25), i.ToString("D"), itsDimStyle);
                    GUI.Label(new Rect(140, ((i * 28) + 122), 420, 25), itsEntryName[i], itsDimStyle);
                }
            }
            if (GUI.Button(new Rect(400, 450, 80, 25), "変更終了", itsButtonStyle)) {
                // An empty name is stored as "nameless"; the name is written under EntryName and
                // flushed with SaveEntries before returning to the list.
                if (itsEntryName[itsCurrentEntry].Length < 1) {
                    itsEntryName[itsCurrentEntry] = "nameless";
                }
                UserPrefsManager.SetStringEntry("EntryName", itsEntryName[itsCurrentEntry]);
                UserPrefsManager.SaveEntries();
                itsPhase = 1;
            }
            GUI.Label(new Rect(150, 420, 400, 20), "名前を入力して下さい。（20文字まで）", itsMessageStyle);
            break;
        case 3:
            for (i = 1; i < 10; ++i) {
                if (i == itsCurrentEntry) {
                    GUI.Label(new Rect(80, ((i * 28) + 122), 20, 25), ">", itsHiliteStyle);
                    GUI.Label(new Rect(100, ((i * 28) + 122), 40, 25), i.ToString("D"), itsHiliteStyle);
                    GUI.Label(new Rect(140, ((i * 28) + 122), 420, 25), itsEntryName[i], itsHiliteStyle);
                }
                else {
                    GUI.Label(new Rect(100, ((i * 28) + 122), 40, 25), i.ToString("D"), itsDimStyle);
                    GUI.Label(new Rect(140, ((i * 28) + 122), 420, 25), itsEntryName[i], itsDimStyle);
                }
            }
            GUI.Label(new Rect(150, 420, 500, 20), "この名前と全てのデータを消去します。", itsMessageStyle);
            GUI.Label(new Rect(150, 440, 500, 20), "消えたデータを取り戻す事はできません。", itsMessageStyle);
            GUI.Label(new Rect(150, 460, 500, 20), "本当に消去しますか？", itsMessageStyle);
            if (GUI.Button(new Rect(300, 490, 80, 25), "消去しない", itsButtonStyle)) {
                itsPhase = 1;
            }
            // Confirming only enters phase 4 with a 0.5 s delay; Update erases the data once the
            // name has been removed character by character.
            if (GUI.Button(new Rect(400, 490, 80, 25), "消去する", itsButtonStyle)) {
                itsPhase = 4;
                itsWaitTime = (Time.time + 0.5f);
            }
            break;
        case 4:
            // Input-free list shown while Update shortens the selected name.
            for (i = 1; i < 10; ++i) {
                if (i == itsCurrentEntry) {
                    GUI.Label(new Rect(80, ((i * 28) + 122), 20, 25), ">", itsHiliteStyle);
                    GUI.Label(new Rect(100, ((i * 28) + 122), 40, 25), i.ToString("D"), itsHiliteStyle);
                    GUI.Label(new Rect(140, ((i * 28) + 122), 480, 25), itsEntryName[i], itsHiliteStyle);
                }
                else {
                    GUI.Label(new Rect(100, ((i * 28) + 122), 40, 25), i.ToString("D"), itsDimStyle);
                    GUI.Label(new Rect(140, ((i * 28) + 122), 480, 25), itsEntryName[i], itsDimStyle);
                }
            }
            break;
        case 5:
            GUI.Label(new Rect(20, 145, 560, 400), itsHelpString, itsHelpStyle);
            // The right label reads "current / total"; for example, page index 2 of five pages
            // gives "3 / 5".
            GUI.Label(new Rect(14, 555, 72, 25), itsPageStringLt, itsPageLtStyle);
            GUI.Label(new Rect(14, 555, 72, 25), itsPageStringRt, itsPageRtStyle);
            // First and previous appear only past page 0, and next and last only before the final
            // page, so itsHelpPage stays within the array. Blank pictures fill the empty slots to
            // keep the bar's layout.
            if (0 < itsHelpPage) {
                if (GUI.Button(new Rect(125, 555, 80, 25), "‖＜ 先頭", itsButtonStyle)) {
                    itsHelpPage = 0;
                    GetHelpString();
                }
                if (GUI.Button(new Rect(215, 555, 80, 25), "＜ 前", itsButtonStyle)) {
                    --itsHelpPage;
                    GetHelpString();
                }
            }
            else {
                GUI.DrawTexture(new Rect(125, 555, 80, 25), itsBlankButtonPicture);
                GUI.DrawTexture(new Rect(215, 555, 80, 25), itsBlankButtonPicture);
            }
            if (itsHelpPage < (itsHelpTexts.Length - 1)) {
                if (GUI.Button(new Rect(305, 555, 80, 25), "次 ＞", itsButtonStyle)) {
                    ++itsHelpPage;
                    GetHelpString();
                }
                if (GUI.Button(new Rect(395, 555, 80, 25), "最後 ＞‖", itsButtonStyle)) {
                    itsHelpPage = (itsHelpTexts.Length - 1);
                    GetHelpString();
                }
            }
            else {
                GUI.DrawTexture(new Rect(305, 555, 80, 25), itsBlankButtonPicture);
                GUI.DrawTexture(new Rect(395, 555, 90, 25), itsBlankButtonPicture);
            }
            if (GUI.Button(new Rect(500, 555, 80, 25), "戻る", itsButtonStyle)) {
                itsPhase = 1;
            }
            break;
        case 6:
            // The group insets the picture by 5 units, and drawing it at -5 keeps it aligned with
            // the background while its outer edge is clipped.
            GUI.DrawTexture(new Rect(0, 0, 600, 600), itsHelpBkPicture);
            GUI.BeginGroup(new Rect(5, 5, 590, 590));
            GUI.DrawTexture(new Rect(-5, -5, 600, 600), itsHelpE0Picture);
            GUI.EndGroup();
            if (GUI.Button(new Rect(500, 555, 80, 25), "戻る", itsButtonStyle)) {
                itsPhase = 1;
            }
            break;
        case 11:
            GUI.Label(new Rect(0, 0, 600, 600), "終了しました。ウインドウを閉じて下さい。", itsInformStyle);
            break;
        }
    }
    /// <summary>
    /// Removes the name, the "Scene" value and a fixed list of data keys through static calls that
    /// take no entry index, then saves. The caller must run GetPlayerInfo afterwards to refresh the
    /// console, as Update does.
    /// </summary>
    void DeleteCurrentEntry ()  {
        UserPrefsManager.DeleteEntry("EntryName");
        UserPrefsManager.DeleteEntry("Scene");
        UserPrefsManager.DeleteEntry("01B01");
        UserPrefsManager.DeleteEntry("01B02");
        UserPrefsManager.DeleteEntry("01B03");
        UserPrefsManager.DeleteEntry("01B04");
        UserPrefsManager.DeleteEntry("02B01");
        UserPrefsManager.DeleteEntry("02B02");
        UserPrefsManager.DeleteEntry("02B03");
        UserPrefsManager.DeleteEntry("02B10");
        UserPrefsManager.DeleteEntry("02B11");
        UserPrefsManager.DeleteEntry("02B12");
        UserPrefsManager.DeleteEntry("02B13");
        UserPrefsManager.DeleteEntry("02B14");
        UserPrefsManager.DeleteEntry("02B15");
        UserPrefsManager.DeleteEntry("02B16");
        UserPrefsManager.DeleteEntry("02B17");
        UserPrefsManager.DeleteEntry("02B18");
        UserPrefsManager.DeleteEntry("02B19");
        UserPrefsManager.DeleteEntry("03A01");
        UserPrefsManager.SaveEntries();
    }
    /// <summary>
    /// Loads the text for itsHelpPage and rebuilds the page label; the OnGUI buttons keep
    /// itsHelpPage within 0 to Length - 1.
    /// </summary>
    void GetHelpString ()  {
        itsHelpString = itsHelpTexts[itsHelpPage].text;
        itsPageStringRt = (itsHelpPage + 1).ToString("D") + " / " + itsHelpTexts.Length.ToString("D");
    }
    /// <summary>
    /// Builds every console string from three stored int tables. If the "02B02" table is missing or
    /// has fewer than two values, the console details are hidden and the remaining strings keep
    /// their old values.
    /// </summary>
    void GetPlayerInfo ()  {
        int[] theIntTable;
        theIntTable = UserPrefsManager.GetIntTable("02B02");
        if (theIntTable != null) {
            if (2 <= theIntTable.Length) {
                isPlayerInfoActive = true;
                itsMapLevelString = (theIntTable[0].ToString() + " 階");
                itsTopLevelString = (theIntTable[1].ToString() + " 階");
                // With a third value, the top level is drawn bright only when it equals that
                // value; without one, it is always bright.
                if (3 <= theIntTable.Length) {
                    if (theIntTable[1] == theIntTable[2]) {
                        isTopLevelRecord = true;
                    }
                    else {
                        isTopLevelRecord = false;
                    }
                }
                else {
                    isTopLevelRecord = true;
                }
                theIntTable = UserPrefsManager.GetIntTable("01B02");
                if (theIntTable != null) {
                    // Needs at least nine values, since indices 4 to 8 are read.
                    if (9 <= theIntTable.Length) {
                        itsPlayerLevelString = (theIntTable[4].ToString() + " 階");
                        // The point, life and power lines are derived values. A stored 30 at index
                        // 5 prints "70 / 100", a 3 at index 6 prints "7 / 10", and a 7 at index 7
                        // prints "1.4".
                        itsPlayerPointString = (100 - theIntTable[5]).ToString() + " / 100";
                        itsPlayerLifeString = (10 - theIntTable[6]).ToString() + " / 10";
                        itsPlayerPowerString = (theIntTable[7] * 0.2f).ToString("F1") + " 回";
                        itsPlayerStepString = (theIntTable[8].ToString() + " 歩");
                    }
                    else {
                        // These defaults equal the formulas above with index 4 at 1, index 5 at 0,
                        // index 6 at 10, and indices 7 and 8 at 0.
                        itsPlayerLevelString = "1 階";
                        itsPlayerPointString = "100 / 100";
                        itsPlayerLifeString = "0 / 10";
                        itsPlayerPowerString = "0.0 回";
                        itsPlayerStepString = "0 歩";
                    }
                }
                else {
                    itsPlayerLevelString = "1 階";
                    itsPlayerPointString = "100 / 100";
                    itsPlayerLifeString = "0 / 10";
                    itsPlayerPowerString = "0.0 回";
                    itsPlayerStepString = "0 歩";
                }
                theIntTable = UserPrefsManager.GetIntTable("01B04");
                if (theIntTable != null) {
                    if (2 <= theIntTable.Length) {
                        itsPlayerRankString = RankStringProvider.GetRankString(theIntTable[0]);
                        // For stored values 3 and 120, this gives the rank string followed by "
                        // (3,120)".
                        itsPlayerRankDetString = RankStringProvider.GetRankString(theIntTable[0]) + " (" + theIntTable[0] + "," + theIntTable[1] + ")";
                    }
                    else {
                        // Fewer than two rank values, or no table at all, leave the header line
                        // blank rather than keeping the previous entry's rank.
                        itsPlayerRankString = string.Empty;
                        itsPlayerRankDetString = string.Empty;
                    }
                }
                else {
                    itsPlayerRankString = string.Empty;
                    itsPlayerRankDetString = string.Empty;
                }
            }
            else {
                isPlayerInfoActive = false;
            }
        }
        else {
            isPlayerInfoActive = false;
        }
    }
}
