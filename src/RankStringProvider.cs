/*
 * Turns a rank number into a title by indexing a fixed table, capped at the last entry, e.g. 20
 * gives index 7.
 */
using UnityEngine;

[System.Serializable]
public class RankStringProvider {
	// 称号表：記録した階層の数（01B04[0]）ごと、最後の称号はそれ以上の全て
	static readonly string[] itsRankStrings = {
		"見習い探索者",
		"初級探索者",
		"中級探索者",
		"上級探索者",
		"熟練探索者",
		"探索の達人",
		"探索の名人",
		"伝説の探索者"
	};

	public static string GetRankString (int theRank) {
		return itsRankStrings[Mathf.Min(theRank, itsRankStrings.Length - 1)];
	}
}
