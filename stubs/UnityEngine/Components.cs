// Stand-in for the Unity engine's built-in components and assets (Renderer, LineRenderer,
// MeshFilter, AudioSource, Mesh, Material, Texture2D, TextAsset, AudioClip, GUIStyle, Shader):
// written from the calls of src/ and example/, not from Unity's own code. Nothing is drawn or
// heard: renderers keep their state for the start to print, and each sound started is logged.
namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
	}

	public class LineRenderer : Renderer {
		readonly Vector3[] itsPositions = new Vector3[2];

		public void SetPosition (int theIndex, Vector3 thePosition) {
			itsPositions[theIndex] = thePosition;
		}
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool playOnAwake;
		double itsPlayingUntil = -1;

		/// <summary>True until what it plays has run its clip's length in game time.</summary>
		public bool isPlaying { get { return EngineHost.itsTime < itsPlayingUntil; } }

		public void Play () {
			PlayOneShot(clip, 1);
		}

		public void PlayOneShot (AudioClip theClip, float theVolume) {
			EngineHost.itsSounds.Add(theClip.name);
			itsPlayingUntil = System.Math.Max(itsPlayingUntil, EngineHost.itsTime + theClip.length);
		}

		public void Stop () {
			itsPlayingUntil = -1;
		}
	}

	public class Mesh : Object {
		public Mesh (string theName) {
			name = theName;
		}
	}

	public class Material : Object {
		public Color color = new Color(1, 1, 1, 1);

		public Material (string theName) {
			name = theName;
		}
	}

	public class Texture2D : Object {
		public Texture2D (string theName) {
			name = theName;
		}
	}

	public class TextAsset : Object {
		readonly string itsText;

		public TextAsset (string theName, string theText) {
			name = theName;
			itsText = theText;
		}

		public string text { get { return itsText; } }
	}

	public class AudioClip : Object {
		readonly float itsLength;

		public AudioClip (string theName, float theLength) {
			name = theName;
			itsLength = theLength;
		}

		/// <summary>Seconds.</summary>
		public float length { get { return itsLength; } }
	}

	public class GUIStyle {
		public string name;

		public GUIStyle (string theName) {
			name = theName;
		}
	}

	public static class Shader {
		/// <summary>Nothing to warm: nothing is rendered.</summary>
		public static void WarmupAllShaders () {
		}
	}
}
