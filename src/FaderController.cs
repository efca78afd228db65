/*
 * Covers or uncovers the view by setting the alpha of a plane's material, the plane being the
 * child named FaderPlane. Awake finds the plane and starts it covered. FadeIn and FadeOut are
 * coroutines that move the alpha linearly over itsFadeTime seconds. Each also sets the phase that
 * callers poll through RefPhase to learn when a fade is done.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FaderController : MonoBehaviour {
	// 0.9 秒の待機より短い
	public float itsFadeTime = 0.5f;

	private Renderer itsRenderer = null;
	private int itsPhase = 0;

	public virtual void Awake () {
		itsRenderer = transform.Find("FaderPlane").renderer;
		itsPhase = 0;
		SetAlpha(1);
	}

	/// <summary>
	/// 0 covered (at the start and after a fade-out), 1 fading in, 2 clear, 3 fading out.
	/// </summary>
	public virtual int RefPhase () {
		return itsPhase;
	}

	public virtual IEnumerator FadeIn () {
		float theStartTime = Time.time;
		itsPhase = 1;
		while (Time.time < theStartTime + itsFadeTime) {
			// E.g. 0.2 s into a 0.5 s fade gives alpha 1 - 0.4 = 0.6; the step after the loop sets
			// 0 exactly, since the last frame inside the loop stops short of it.
			SetAlpha(1 - (Time.time - theStartTime) / itsFadeTime);
			yield return null;
		}
		itsPhase = 2;
		SetAlpha(0);
	}

	public virtual IEnumerator FadeOut () {
		float theStartTime = Time.time;
		itsPhase = 3;
		while (Time.time < theStartTime + itsFadeTime) {
			SetAlpha((Time.time - theStartTime) / itsFadeTime);
			yield return null;
		}
		SetAlpha(1);
		itsPhase = 0;
	}

	// 幕は透明な間（phase 2）だけ描画しない
	void SetAlpha (float theAlpha) {
		Color theColor = itsRenderer.material.color;
		theColor.a = theAlpha;
		itsRenderer.material.color = theColor;
		itsRenderer.enabled = (itsPhase != 2);
	}
}
