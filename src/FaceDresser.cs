/*
 * Switches the object's renderer between a base material and a symbol material. Awake caches the
 * renderer and applies the base material, so SetSymbolMode only works after Awake.
 */
using UnityEngine;

[System.Serializable]
public class FaceDresser : MonoBehaviour {
	public Material itsBaseMaterial = null;
	public Material itsSymbolMaterial = null;

	private Renderer itsRenderer = null;

	public virtual void Awake () {
		itsRenderer = renderer;
		itsRenderer.material = itsBaseMaterial;
	}

	public virtual void SetSymbolMode (bool theSymbolMode) {
		if (theSymbolMode) {
			itsRenderer.material = itsSymbolMaterial;
		} else {
			itsRenderer.material = itsBaseMaterial;
		}
	}
}
