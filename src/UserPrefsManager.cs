/*
 * Keeps per-slot saved data in PlayerPrefs by prefixing each key with an entry number. The static
 * getters and setters reach only the current slot, while GetStringIndexed can read any slot. The
 * current slot is itself a plain PlayerPrefs int, read again on every call, so SetCurrentEntry
 * redirects all later reads and writes at once. Int tables are stored as space-separated strings.
 * Nothing is written to disk until SaveEntries calls PlayerPrefs.Save.
 */
using UnityEngine;
using System;

[System.Serializable]
public class UserPrefsManager : MonoBehaviour {
	// 九つの記録（1～9）を PlayerPrefs に保持する
	const string itsCurrentEntryKey = "CurrentEntry";

	// 指定記録の文字列（無ければ空）
	public virtual string GetStringIndexed (int theEntry, string theKey) {
		return PlayerPrefs.GetString(EntryKey(theEntry, theKey), string.Empty);
	}

	public virtual int GetCurrentEntry () {
		return CurrentEntry();
	}

	public virtual void SetCurrentEntry (int theEntry) {
		PlayerPrefs.SetInt(itsCurrentEntryKey, theEntry);
	}

	public static string GetStringEntry (string theKey, string theDefault) {
		return PlayerPrefs.GetString(CurrentKey(theKey), theDefault);
	}

	public static void SetStringEntry (string theKey, string theValue) {
		PlayerPrefs.SetString(CurrentKey(theKey), theValue);
	}

	public static int GetIntEntry (string theKey, int theDefault) {
		return PlayerPrefs.GetInt(CurrentKey(theKey), theDefault);
	}

	public static void SetIntEntry (string theKey, int theValue) {
		PlayerPrefs.SetInt(CurrentKey(theKey), theValue);
	}

	/// <summary>
	/// The entry split on spaces into ints, e.g. "5 5 0" gives {5, 5, 0}; null when the current
	/// slot has no such entry.
	/// </summary>
	public static int[] GetIntTable (string theKey) {
		string theText = GetStringEntry(theKey, null);
		if (theText == null) {
			return null;
		}
		// An entry that is empty or only spaces gives an empty array, not null.
		return Array.ConvertAll(theText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), int.Parse);
	}

	public static void SetIntTable (string theKey, int[] theValues) {
		SetStringEntry(theKey, string.Join(" ", theValues));
	}

	public static void DeleteEntry (string theKey) {
		PlayerPrefs.DeleteKey(CurrentKey(theKey));
	}

	public static void SaveEntries () {
		PlayerPrefs.Save();
	}

	// 選択前は記録 1
	static int CurrentEntry () {
		return PlayerPrefs.GetInt(itsCurrentEntryKey, 1);
	}

	static string CurrentKey (string theKey) {
		return EntryKey(CurrentEntry(), theKey);
	}

	// 記録ごとの鍵：例えば記録 3 の "01B02" は "Entry3.01B02"
	static string EntryKey (int theEntry, string theKey) {
		return "Entry" + theEntry.ToString("D") + "." + theKey;
	}
}
