/*
 * Destroys its object once an effect ends. After one second it checks every 0.1 s until any
 * attached audio has stopped and every child is gone.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EffectCleaner : MonoBehaviour {
	public virtual IEnumerator Start () {
		Transform theTransform = null;
		AudioSource theAudioSource = null;
			
		yield return new WaitForSeconds(1.0f);
		
		theAudioSource = audio;
		
		if (theAudioSource) {
			while (theAudioSource.isPlaying) {
				yield return new WaitForSeconds(0.1f);
			}
		}
		
		theTransform = transform;
		
		// If children are never removed, this loop never ends and the object stays.
		while (0 < theTransform.childCount) {
			yield return new WaitForSeconds(0.1f);
		}
				
		Destroy(gameObject);
	}
}
