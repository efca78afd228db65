/*
 * Plays a one-shot start sound at a set volume on the object's AudioSource, and can stop that
 * source again.
 */
using UnityEngine;

[System.Serializable]
public class ConsoleController : MonoBehaviour {
	public AudioClip itsConsoleSoundClip;
	public float itsConsoleSoundVolume;

	// サイドパネルの起動音
	public virtual void ConsoleStart () {
		audio.PlayOneShot(itsConsoleSoundClip, itsConsoleSoundVolume);
	}

	public virtual void ConsoleStop () {
		audio.Stop();
	}
}
