// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour, coroutines and messages): written from the calls of src/ and example/, not from
// Unity's own code. EngineHost keeps the live objects and runs their frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string itsName = string.Empty;
		internal bool isDestroyed;

		public virtual string name { get { return itsName; } set { itsName = value; } }

		/// <summary>False for null and for a destroyed object.</summary>
		public static implicit operator bool (Object theObject) {
			return ((object)theObject != null) && !theObject.isDestroyed;
		}

		public static Object Instantiate (Object theOriginal) {
			return EngineHost.Clone(theOriginal, null);
		}

		public static Object Instantiate (Object theOriginal, Vector3 thePosition, Quaternion theRotation) {
			return EngineHost.Clone(theOriginal, thePosition);
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy (Object theObject) {
			EngineHost.itsDestroyQueue.Add(theObject);
		}

		public static void DestroyImmediate (Object theObject) {
			EngineHost.DestroyNow(theObject);
		}

		public static void DontDestroyOnLoad (Object theObject) {
			GameObject theGameObject = (theObject as GameObject) ?? ((Component)theObject).gameObject;
			theGameObject.isKept = true;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> itsComponents = new List<Component>();
		internal bool isKept;
		readonly Transform itsTransform;

		/// <summary>A new object is live in the scene at once; EngineHost.MakePrefab takes it out.</summary>
		public GameObject (string theName) {
			name = theName;
			itsTransform = AddComponent<Transform>();
			EngineHost.itsObjects.Add(this);
		}

		public Transform transform { get { return itsTransform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent (Type theType) {
			Component theComponent = (Component)Activator.CreateInstance(theType, true);
			theComponent.itsGameObject = this;
			itsComponents.Add(theComponent);
			return theComponent;
		}

		public T GetComponent<T> () where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent (Type theType) {
			return itsComponents.Find(theComponent => theType.IsInstanceOfType(theComponent));
		}

		/// <summary>The first live object of that name.</summary>
		public static GameObject Find (string theName) {
			return EngineHost.itsObjects.Find(theObject => theObject.name == theName);
		}

		public void SendMessage (string theMethodName) {
			EngineHost.Deliver(new List<GameObject> { this }, theMethodName, null, "SendMessage");
		}

		public void SendMessage (string theMethodName, object theValue) {
			EngineHost.Deliver(new List<GameObject> { this }, theMethodName, new object[] { theValue }, "SendMessage");
		}

		/// <summary>To this object and every object below it.</summary>
		public void BroadcastMessage (string theMethodName, object theValue) {
			List<GameObject> theObjects = new List<GameObject>();
			itsTransform.Collect(theObjects);
			EngineHost.Deliver(theObjects, theMethodName, new object[] { theValue }, "BroadcastMessage");
		}
	}

	public class Component : Object {
		internal GameObject itsGameObject;

		public GameObject gameObject { get { return itsGameObject; } }
		public Transform transform { get { return itsGameObject.transform; } }
		public Renderer renderer { get { return itsGameObject.renderer; } }
		public AudioSource audio { get { return itsGameObject.audio; } }
		public override string name { get { return itsGameObject.name; } set { itsGameObject.name = value; } }

		public T GetComponent<T> () where T : Component {
			return itsGameObject.GetComponent<T>();
		}

		public void SendMessage (string theMethodName) {
			itsGameObject.SendMessage(theMethodName);
		}

		public void SendMessage (string theMethodName, object theValue) {
			itsGameObject.SendMessage(theMethodName, theValue);
		}

		public void BroadcastMessage (string theMethodName, object theValue) {
			itsGameObject.BroadcastMessage(theMethodName, theValue);
		}
	}

	/// <summary>Position only: nothing here is rotated or scaled.</summary>
	public sealed class Transform : Component {
		internal Transform itsParent;
		internal readonly List<Transform> itsChildren = new List<Transform>();
		internal Vector3 itsLocalPosition;

		Transform () {
		}

		public Vector3 localPosition { get { return itsLocalPosition; } set { itsLocalPosition = value; } }

		public Vector3 position {
			get { return (itsParent == null) ? itsLocalPosition : itsParent.position + itsLocalPosition; }
			set { itsLocalPosition = (itsParent == null) ? value : value - itsParent.position; }
		}

		/// <summary>Keeps the world position.</summary>
		public Transform parent {
			get { return itsParent; }
			set {
				Vector3 thePosition = position;
				if (itsParent != null) {
					itsParent.itsChildren.Remove(this);
				}
				itsParent = value;
				if (itsParent != null) {
					itsParent.itsChildren.Add(this);
				}
				position = thePosition;
			}
		}

		public int childCount { get { return itsChildren.Count; } }

		/// <summary>A direct child by name, or null.</summary>
		public Transform Find (string theName) {
			return itsChildren.Find(theChild => theChild.name == theName);
		}

		public void Translate (Vector3 theTranslation) {
			itsLocalPosition = itsLocalPosition + theTranslation;
		}

		internal void Collect (List<GameObject> theObjects) {
			theObjects.Add(gameObject);
			foreach (Transform theChild in itsChildren) {
				theChild.Collect(theObjects);
			}
		}
	}

	public class MonoBehaviour : Component {
		internal bool isAwoken;
		internal bool isStarted;

		/// <summary>Runs the routine to its first yield now; EngineHost resumes it each frame.</summary>
		public Coroutine StartCoroutine_Auto (IEnumerator theRoutine) {
			return EngineHost.StartCoroutine(this, theRoutine);
		}

		/// <summary>Unity's log line: here on standard error, away from the printed screen.</summary>
		public static void print (object theMessage) {
			Console.Error.WriteLine(theMessage);
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour itsOwner;
		internal IEnumerator itsRoutine;
		internal double itsResumeTime;
		internal int itsLastFrame;
		internal bool isDone;
	}

	public sealed class WaitForSeconds {
		internal readonly float itsSeconds;

		public WaitForSeconds (float theSeconds) {
			itsSeconds = theSeconds;
		}
	}
}
