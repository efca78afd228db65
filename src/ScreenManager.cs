using UnityEngine;

[System.Serializable]
public class ScreenManager {
	/// <summary>
	/// Moves the 800 x 600 GUI by theOffset, turns it by theAngle degrees and scales it by theScale.
	/// </summary>
	public static Matrix4x4 GetGuiMatrix (Vector2 theOffset, float theScale, int theAngle) {
		return Matrix4x4.TRS(new Vector3(theOffset.x, theOffset.y, 0), Quaternion.Euler(0, 0, theAngle), new Vector3(theScale, theScale, 1));
	}
}
