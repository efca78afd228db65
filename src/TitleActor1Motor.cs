/*
 * Moves a title-screen walker back and forth along x. It starts hidden at x = -15 and is released
 * only after the entrance hall manager has reported phase 1 for 180 s. It then walks right to x =
 * 15 and back, hiding for 15 s at each end, without stopping. Start drives the sequence by setting
 * itsSpeed, and Update applies that speed every frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TitleActor1Motor : MonoBehaviour {
	public EntranceHallManager itsEntranceHallManager = null;
	public Material itsMaterialR = null;
	public Material itsMaterialL = null;

	private Transform itsTransform = null;
	private Renderer itsRenderer = null;
	private float itsSpeed = 0;
	private float itsReleaseTime = 0;

	public virtual IEnumerator Start () {
		itsTransform = transform;
		int theStartX = -15;
		
		{
			Vector3 thePosition = itsTransform.position;
			thePosition.x = theStartX;
			itsTransform.position = thePosition;
		}
		itsRenderer = renderer;
		itsRenderer.enabled = false;
		itsSpeed = 0;
		itsReleaseTime = Time.time + 180;
		
		yield return new WaitForSeconds(0.5f);
					
		// The phase is checked every 0.1 s. Any check that is not phase 1 restarts the countdown,
		// so the 180 s must pass without interruption.
		while (Time.time < itsReleaseTime) {
			if (itsEntranceHallManager.RefPhase() != 1) {
				itsReleaseTime = Time.time + 180;
			}
			
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		while (true) {
			itsRenderer.material = itsMaterialR;
			itsRenderer.enabled = true;
			itsSpeed = 2;
			// At 2 units per second the 30-unit walk takes about 15 s. Because x is checked only
			// every 0.1 s, the walker can pass 15 slightly before it hides.
			while (itsTransform.position.x < 15) {
				yield return new WaitForSeconds(0.1f);
			}
			itsRenderer.enabled = false;
			itsSpeed = 0;
			yield return new WaitForSeconds(15);
			itsRenderer.material = itsMaterialL;
			itsRenderer.enabled = true;
			itsSpeed = -2;
			while (-15 < itsTransform.position.x) {
				yield return new WaitForSeconds(0.1f);
			}
			itsRenderer.enabled = false;
			itsSpeed = 0;
			yield return new WaitForSeconds(15);
		}
	}

	public virtual void Update () {
		if (itsSpeed != 0) {
			// Translate moves along the object's local x axis by speed times frame time.
			itsTransform.Translate(new Vector3(itsSpeed * Time.deltaTime, 0, 0));
		}
	}
}
