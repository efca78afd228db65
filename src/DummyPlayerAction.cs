/*
 * Keeps its object alive across one scene load. It shows the symbol material if the first stored
 * value under "03A01" is 1. After the next load it waits for "FaderPlane" to be disabled and then
 * destroys itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DummyPlayerAction : MonoBehaviour {
	public Material itsSymbolMaterial = null;

	public virtual void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	public virtual void Start () {
		int[] theIntTable = null;

		theIntTable = UserPrefsManager.GetIntTable("03A01");

		// If the table is null or empty, the face keeps its current material.
		if (theIntTable != null && 0 < theIntTable.Length) {
			if (theIntTable[0] == 1) {
				transform.Find("FacePlane").renderer.material = itsSymbolMaterial;
			}
		}
	}

	public virtual IEnumerator OnLevelWasLoaded (int level) {
		Renderer theFaderRenderer = null;
		
		yield return null;
		
		theFaderRenderer = GameObject.Find("FaderPlane").renderer;
		// After the lookup it waits a fixed 0.9 s, then checks the fader every frame until its
		// renderer is off.
		yield return new WaitForSeconds(0.9f);
		while (theFaderRenderer.enabled) {
			yield return null;
		}
			
		Destroy(gameObject);
	}
}
