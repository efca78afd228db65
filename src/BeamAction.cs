/*
 * Draws a short-lived line between two grid cells, plays the attached sound and then removes its
 * own object. Awake caches the LineRenderer, so SetTarget can only run after Awake. Start waits
 * 0.1 s, plays the sound and shows the line for 0.1 s, hides it, waits one frame and then destroys
 * the object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BeamAction : MonoBehaviour {
	public float itsStartOffset = 0;
	public float itsEndOffset = 0;

	private LineRenderer itsLineRenderer = null;

	public virtual void Awake () {
		itsLineRenderer = GetComponent<LineRenderer>();
	}

	public virtual IEnumerator Start () {
		yield return new WaitForSeconds(0.1f);
		
		audio.Play();
		itsLineRenderer.enabled = true;
		
		yield return new WaitForSeconds(0.1f);

		itsLineRenderer.enabled = false;

		yield return null;
		
		Destroy(gameObject);
	}

	public virtual void SetTarget (GameCellController theStartCell, GameCellController theEndCell) {
		var startPosition = new Vector3();
		var endPosition = new Vector3();
		var relation = new Vector3();

		startPosition = theStartCell.transform.position + Vector3.up;
		endPosition = theEndCell.transform.position + Vector3.up;
		// Both ends sit one unit above their cells. Each end is pulled inward along the unit
		// direction. For example, cells 4 apart on x with offsets 0.5 give a line from 0.5 to 3.5.
		relation = (endPosition - startPosition).normalized;
		
		itsLineRenderer.SetPosition(0, startPosition + (relation * itsStartOffset));
		itsLineRenderer.SetPosition(1, endPosition - (relation * itsEndOffset));
	}
}
