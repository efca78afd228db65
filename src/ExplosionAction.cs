/*
 * Destroys its object once an explosion ends. After 0.45 s it checks every frame until any
 * attached audio has stopped and no children remain.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ExplosionAction : MonoBehaviour {
	public virtual IEnumerator Start () {
		Transform theTransform = null;
		AudioSource theAudioSource = null;
			
		yield return new WaitForSeconds(0.45f);
		
		theAudioSource = audio;
		
		if (theAudioSource) {
			while (theAudioSource.isPlaying) {
				yield return null;
			}
		}
		
		theTransform = transform;
		
		while (0 < theTransform.childCount) {
			yield return null;
		}
				
		Destroy(gameObject);
	}
}
