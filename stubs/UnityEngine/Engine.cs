// Stand-in for the Unity engine's runtime (Application, Time, Input, GUI, PlayerPrefs) and its
// frame loop (EngineHost, which is not Unity's: the start and the tests drive the frames through
// it): written from the calls of src/ and example/, not from Unity's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Application {
		/// <summary>False while a scene's builder runs, as in the editor where the scenes were made.</summary>
		public static bool isPlaying { get { return EngineHost.isPlaying; } }
		/// <summary>
		/// Fixed false here, so the game always takes the player's path; Unity gives true when
		/// running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel (int theIndex) {
			EngineHost.itsPendingLevel = theIndex;
		}

		public static void Quit () {
			EngineHost.isQuitting = true;
		}
	}

	public static class Time {
		public static float time { get { return (float)EngineHost.itsTime; } }
		/// <summary>
		/// A fixed 1/30 s in this stub, unlike Unity, where it is the measured time of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get { return EngineHost.itsFrameTime; } }
	}

	public static class Input {
		/// <summary>True during the one frame after the start pressed the button.</summary>
		public static bool GetButtonDown (string theButtonName) {
			// Any name is accepted here, and one never pressed gives false, where Unity throws an
			// ArgumentException for a button not set up in the Input Manager.
			return EngineHost.itsButtonsDown.Contains(theButtonName);
		}

		public static bool GetKey (string theKeyName) {
			return EngineHost.itsKeysHeld.Contains(theKeyName.ToLowerInvariant());
		}

		public static bool GetKey (KeyCode theKey) {
			// Matches the enum name lower-cased, so KeyCode.R finds "r", but LeftShift becomes
			// "leftshift", not Unity's "left shift"; Unity's overload checks the key code itself.
			return GetKey(theKey.ToString());
		}

		public static void ResetInputAxes () {
			EngineHost.itsButtonsDown.Clear();
			EngineHost.itsPendingButtons.Clear();
		}
	}

	/// <summary>Immediate-mode GUI recorded as text: every call adds a line to the frame's record.</summary>
	public static class GUI {
		static int itsDepth;

		/// <summary>
		/// Stored but never applied in this stub, so the recorded rectangles are the raw ones; in
		/// Unity the matrix transforms all GUI drawn after it is set.
		/// </summary>
		public static Matrix4x4 matrix { get; set; }

		/// <summary>
		/// Unity offsets and clips the controls inside a group by its rectangle; this stub only
		/// records it and indents the lines up to EndGroup by two spaces.
		/// </summary>
		public static void BeginGroup (Rect thePosition) {
			Record("Group " + thePosition);
			++itsDepth;
		}

		public static void EndGroup () {
			itsDepth = Math.Max(0, itsDepth - 1);
		}

		public static void DrawTexture (Rect thePosition, Texture2D theImage) {
			Record("Picture " + thePosition + " " + theImage.name);
		}

		public static void Label (Rect thePosition, string theText, GUIStyle theStyle) {
			Record("Label " + thePosition + " \"" + theText + "\" " + theStyle.name);
		}

		/// <summary>True in the frame after the start clicked a button with this text.</summary>
		public static bool Button (Rect thePosition, string theText, GUIStyle theStyle) {
			// Unity answers a mouse release over the button; here a click matches by exact text
			// and is used up, so only the first button with that text drawn in the frame gives
			// true.
			Record("Button " + thePosition + " [" + theText + "]");
			if (EngineHost.itsClick == theText) {
				EngineHost.itsClick = null;
				return true;
			}
			return false;
		}

		/// <summary>What the start typed, cut to theMaxLength; else the text as given.</summary>
		public static string TextField (Rect thePosition, string theText, int theMaxLength, GUIStyle theStyle) {
			if (EngineHost.itsTyped != null) {
				theText = EngineHost.itsTyped;
				EngineHost.itsTyped = null;
				if (theMaxLength < theText.Length) {
					theText = theText.Substring(0, theMaxLength);
				}
			}
			Record("TextField " + thePosition + " \"" + theText + "\"");
			return theText;
		}

		internal static void Reset () {
			itsDepth = 0;
		}

		static void Record (string theLine) {
			EngineHost.itsGuiRecord.Add(new string(' ', 2 * itsDepth) + theLine);
		}
	}

	/// <summary>Kept in a plain text file, a line a key; written on Save() and on Quit.</summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, string> itsStrings = new Dictionary<string, string>();
		static readonly Dictionary<string, int> itsInts = new Dictionary<string, int>();
		static string itsFilePath;

		/// <summary>Not Unity's: the start names the file, and what it holds is read at once.</summary>
		public static void UseFile (string theFilePath) {
			itsFilePath = theFilePath;
			itsStrings.Clear();
			itsInts.Clear();
			if (!File.Exists(theFilePath)) {
				return;
			}
			foreach (string theLine in File.ReadAllLines(theFilePath)) {
				string[] theParts = theLine.Split('\t');
				if (theParts.Length != 3) {
					continue;
				}
				if (theParts[0] == "int") {
					itsInts[Unescape(theParts[1])] = int.Parse(theParts[2], CultureInfo.InvariantCulture);
				} else {
					itsStrings[Unescape(theParts[1])] = Unescape(theParts[2]);
				}
			}
		}

		public static string GetString (string theKey, string theDefault) {
			string theValue;
			return itsStrings.TryGetValue(theKey, out theValue) ? theValue : theDefault;
		}

		public static void SetString (string theKey, string theValue) {
			itsInts.Remove(theKey);
			itsStrings[theKey] = theValue;
		}

		public static int GetInt (string theKey, int theDefault) {
			int theValue;
			return itsInts.TryGetValue(theKey, out theValue) ? theValue : theDefault;
		}

		public static void SetInt (string theKey, int theValue) {
			itsStrings.Remove(theKey);
			itsInts[theKey] = theValue;
		}

		public static void DeleteKey (string theKey) {
			itsStrings.Remove(theKey);
			itsInts.Remove(theKey);
		}

		public static void Save () {
			if (itsFilePath == null) {
				return;
			}
			List<string> theLines = new List<string>();
			foreach (KeyValuePair<string, int> theEntry in itsInts.OrderBy(theEntry => theEntry.Key, StringComparer.Ordinal)) {
				theLines.Add("int\t" + Escape(theEntry.Key) + "\t" + theEntry.Value.ToString(CultureInfo.InvariantCulture));
			}
			foreach (KeyValuePair<string, string> theEntry in itsStrings.OrderBy(theEntry => theEntry.Key, StringComparer.Ordinal)) {
				theLines.Add("string\t" + Escape(theEntry.Key) + "\t" + Escape(theEntry.Value));
			}
			File.WriteAllLines(itsFilePath, theLines);
		}

		static string Escape (string theText) {
			return theText.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape (string theText) {
			System.Text.StringBuilder theResult = new System.Text.StringBuilder();
			for (int i = 0; i < theText.Length; ++i) {
				if (theText[i] == '\\' && i + 1 < theText.Length) {
					char theCode = theText[++i];
					theResult.Append((theCode == 't') ? '\t' : (theCode == 'n') ? '\n' : (theCode == 'r') ? '\r' : theCode);
				} else {
					theResult.Append(theText[i]);
				}
			}
			return theResult.ToString();
		}
	}

	/// <summary>
	/// Not Unity's: the host's side of the stand-in. The start registers a builder for each scene,
	/// loads the first, presses buttons, clicks, types and holds keys, runs the frames and reads the
	/// GUI record, the sounds and the live objects.
	/// </summary>
	public static class EngineHost {
		public static readonly float itsFrameTime = 1f / 30f;
		internal static readonly List<GameObject> itsObjects = new List<GameObject>();
		internal static readonly List<Object> itsDestroyQueue = new List<Object>();
		internal static readonly List<string> itsGuiRecord = new List<string>();
		internal static readonly List<string> itsSounds = new List<string>();
		internal static readonly HashSet<string> itsButtonsDown = new HashSet<string>();
		internal static readonly List<string> itsPendingButtons = new List<string>();
		internal static readonly HashSet<string> itsKeysHeld = new HashSet<string>();
		internal static string itsClick;
		internal static string itsTyped;
		internal static double itsTime;
		internal static int itsPendingLevel = -1;
		internal static bool isPlaying;
		internal static bool isQuitting;
		static readonly Dictionary<int, Action> itsScenes = new Dictionary<int, Action>();
		static readonly List<Coroutine> itsCoroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> itsMethods = new Dictionary<(Type, string), MethodInfo>();
		static string itsPendingClick;
		static string itsPendingTyped;
		static int itsFrame;
		static bool isRunning;

		/// <summary>False once Application.Quit has ended the loop.</summary>
		public static bool IsRunning { get { return isRunning; } }
		public static float Now { get { return (float)itsTime; } }
		public static IReadOnlyList<string> GuiRecord { get { return itsGuiRecord; } }
		public static IReadOnlyList<GameObject> LiveObjects { get { return itsObjects; } }

		public static void RegisterScene (int theIndex, Action theBuilder) {
			itsScenes[theIndex] = theBuilder;
		}

		/// <summary>Drops every object, coroutine and input, and starts the clock again.</summary>
		public static void Reset () {
			foreach (GameObject theObject in itsObjects.ToList()) {
				DestroyNow(theObject);
			}
			itsDestroyQueue.Clear();
			itsCoroutines.Clear();
			itsGuiRecord.Clear();
			itsSounds.Clear();
			itsButtonsDown.Clear();
			itsPendingButtons.Clear();
			itsKeysHeld.Clear();
			itsClick = itsTyped = itsPendingClick = itsPendingTyped = null;
			itsTime = 0;
			itsFrame = 0;
			itsPendingLevel = -1;
			isPlaying = isQuitting = isRunning = false;
		}

		/// <summary>Loads the first scene, as the player does at launch.</summary>
		public static void Start (int theIndex) {
			isRunning = true;
			LoadScene(theIndex, false);
		}

		/// <summary>Takes the objects out of the scene: they stay as prefabs to instantiate.</summary>
		public static GameObject MakePrefab (GameObject theObject) {
			List<GameObject> theTree = new List<GameObject>();
			theObject.transform.Collect(theTree);
			foreach (GameObject theMember in theTree) {
				itsObjects.Remove(theMember);
			}
			return theObject;
		}

		public static void Press (string theButtonName) {
			itsPendingButtons.Add(theButtonName);
		}

		public static void Click (string theButtonText) {
			itsPendingClick = theButtonText;
		}

		public static void Type (string theText) {
			itsPendingTyped = theText;
		}

		public static void Hold (string theKeyName) {
			itsKeysHeld.Add(theKeyName.ToLowerInvariant());
		}

		public static void ReleaseKeys () {
			itsKeysHeld.Clear();
		}

		/// <summary>The sounds started since the last call.</summary>
		public static List<string> TakeSounds () {
			List<string> theSounds = new List<string>(itsSounds);
			itsSounds.Clear();
			return theSounds;
		}

		/// <summary>Runs the frames of theSeconds of game time, or until the game quits.</summary>
		public static void Run (float theSeconds) {
			int theFrames = (int)Math.Round(theSeconds / itsFrameTime);
			for (int i = 0; i < theFrames && isRunning; ++i) {
				RunFrame();
			}
		}

		public static void RunFrame () {
			++itsFrame;
			itsTime = itsFrame * (double)itsFrameTime;
			itsButtonsDown.Clear();
			itsButtonsDown.UnionWith(itsPendingButtons);
			itsPendingButtons.Clear();
			itsClick = itsPendingClick;
			itsTyped = itsPendingTyped;
			itsPendingClick = itsPendingTyped = null;
			foreach (MonoBehaviour theBehaviour in Behaviours()) {
				if (theBehaviour.isAwoken && !theBehaviour.isStarted && !theBehaviour.isDestroyed) {
					theBehaviour.isStarted = true;
					Call(theBehaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour theBehaviour in Behaviours()) {
				if (theBehaviour.isStarted && !theBehaviour.isDestroyed) {
					Call(theBehaviour, "Update", null);
				}
			}
			foreach (Coroutine theCoroutine in itsCoroutines.ToList()) {
				if (!theCoroutine.isDone && theCoroutine.itsLastFrame != itsFrame && theCoroutine.itsResumeTime <= itsTime + 1e-6) {
					Step(theCoroutine);
				}
			}
			itsCoroutines.RemoveAll(theCoroutine => theCoroutine.isDone);
			itsGuiRecord.Clear();
			foreach (MonoBehaviour theBehaviour in Behaviours()) {
				if (theBehaviour.isStarted && !theBehaviour.isDestroyed) {
					GUI.Reset();
					Call(theBehaviour, "OnGUI", null);
				}
			}
			if (itsClick != null) {
				Console.Error.WriteLine("No button \"" + itsClick + "\" on the screen.");
			}
			foreach (Object theObject in itsDestroyQueue.ToList()) {
				DestroyNow(theObject);
			}
			itsDestroyQueue.Clear();
			if (0 <= itsPendingLevel) {
				int theLevel = itsPendingLevel;
				itsPendingLevel = -1;
				LoadScene(theLevel, true);
			}
			if (isQuitting) {
				PlayerPrefs.Save();
				isRunning = false;
			}
		}

		static void LoadScene (int theIndex, bool theSendLoaded) {
			Action theBuilder;
			if (!itsScenes.TryGetValue(theIndex, out theBuilder)) {
				Console.Error.WriteLine("Level " + theIndex + " has no builder: no scene of that index was registered.");
				return;
			}
			foreach (GameObject theObject in itsObjects.ToList()) {
				if (theObject.transform.parent == null && !theObject.isKept) {
					DestroyNow(theObject);
				}
			}
			isPlaying = false;
			theBuilder();
			isPlaying = true;
			foreach (GameObject theObject in itsObjects.ToList()) {
				Awake(theObject);
			}
			if (theSendLoaded) {
				foreach (MonoBehaviour theBehaviour in Behaviours()) {
					Call(theBehaviour, "OnLevelWasLoaded", new object[] { theIndex });
				}
			}
		}

		static List<MonoBehaviour> Behaviours () {
			return itsObjects.SelectMany(theObject => theObject.itsComponents).OfType<MonoBehaviour>().ToList();
		}

		static void Awake (GameObject theObject) {
			foreach (Component theComponent in theObject.itsComponents.ToList()) {
				MonoBehaviour theBehaviour = theComponent as MonoBehaviour;
				AudioSource theAudio = theComponent as AudioSource;
				if (theBehaviour != null && !theBehaviour.isAwoken) {
					theBehaviour.isAwoken = true;
					Call(theBehaviour, "Awake", null);
				}
				if (theAudio != null && theAudio.playOnAwake && !theAudio.isPlaying) {
					theAudio.Play();
				}
			}
		}

		/// <summary>Calls the method if the behaviour has it; a coroutine is started. False if it has none.</summary>
		static bool Call (MonoBehaviour theBehaviour, string theMethodName, object[] theArguments) {
			MethodInfo theMethod = FindMethod(theBehaviour.GetType(), theMethodName);
			if (theMethod == null) {
				return false;
			}
			if (theMethod.GetParameters().Length == 0) {
				theArguments = null;
			}
			object theResult = null;
			try {
				theResult = theMethod.Invoke(theBehaviour, theArguments);
			} catch (TargetInvocationException theException) {
				// As in Unity, the exception is logged and the frame goes on.
				Console.Error.WriteLine(theException.InnerException);
			}
			IEnumerator theRoutine = theResult as IEnumerator;
			if (theRoutine != null) {
				StartCoroutine(theBehaviour, theRoutine);
			}
			return true;
		}

		static MethodInfo FindMethod (Type theType, string theMethodName) {
			MethodInfo theMethod;
			if (!itsMethods.TryGetValue((theType, theMethodName), out theMethod)) {
				for (Type theClass = theType; theMethod == null && theClass != null; theClass = theClass.BaseType) {
					theMethod = theClass.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(theCandidate => theCandidate.Name == theMethodName && theCandidate.GetParameters().Length <= 1);
				}
				itsMethods[(theType, theMethodName)] = theMethod;
			}
			return theMethod;
		}

		/// <summary>A message that no behaviour receives is reported on standard error, as Unity reports it.</summary>
		internal static void Deliver (List<GameObject> theObjects, string theMethodName, object[] theArguments, string theKind) {
			bool isReceived = false;
			foreach (GameObject theObject in theObjects) {
				foreach (MonoBehaviour theBehaviour in theObject.itsComponents.OfType<MonoBehaviour>().ToList()) {
					isReceived |= Call(theBehaviour, theMethodName, theArguments);
				}
			}
			if (!isReceived) {
				Console.Error.WriteLine(theKind + " " + theMethodName + " has no receiver!");
			}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour theOwner, IEnumerator theRoutine) {
			Coroutine theCoroutine = new Coroutine { itsOwner = theOwner, itsRoutine = theRoutine };
			itsCoroutines.Add(theCoroutine);
			Step(theCoroutine);
			return theCoroutine;
		}

		static void Step (Coroutine theCoroutine) {
			theCoroutine.itsLastFrame = itsFrame;
			try {
				theCoroutine.isDone = theCoroutine.itsOwner.isDestroyed || !theCoroutine.itsRoutine.MoveNext();
			} catch (Exception theException) {
				Console.Error.WriteLine(theException);
				theCoroutine.isDone = true;
			}
			if (theCoroutine.isDone) {
				return;
			}
			WaitForSeconds theWait = theCoroutine.itsRoutine.Current as WaitForSeconds;
			// Only WaitForSeconds delays here; any other yielded value, a nested coroutine
			// included, resumes on the next frame, unlike Unity, which waits for a yielded
			// coroutine to finish.
			theCoroutine.itsResumeTime = (theWait != null) ? itsTime + theWait.itsSeconds : 0;
		}

		/// <summary>Copies the object with its children and components; references inside the copy point into it.</summary>
		internal static Object Clone (Object theOriginal, Vector3? thePosition) {
			GameObject theSource = (theOriginal as GameObject) ?? ((Component)theOriginal).gameObject;
			Dictionary<object, object> theCopies = new Dictionary<object, object>();
			GameObject theCopy = CopyTree(theSource, theCopies);
			theCopy.name = theSource.name + "(Clone)";
			theCopy.transform.position = thePosition ?? theSource.transform.position;
			foreach (KeyValuePair<object, object> thePair in theCopies.ToList()) {
				if (thePair.Key is Component && !(thePair.Key is Transform)) {
					CopyFields((Component)thePair.Key, (Component)thePair.Value, theCopies);
				}
			}
			if (isPlaying) {
				List<GameObject> theTree = new List<GameObject>();
				theCopy.transform.Collect(theTree);
				theTree.ForEach(Awake);
			}
			return (theOriginal is Component) ? (Object)theCopies[theOriginal] : theCopy;
		}

		static GameObject CopyTree (GameObject theSource, Dictionary<object, object> theCopies) {
			GameObject theCopy = new GameObject(theSource.name);
			theCopies[theSource] = theCopy;
			theCopies[theSource.transform] = theCopy.transform;
			theCopy.transform.itsLocalPosition = theSource.transform.itsLocalPosition;
			foreach (Component theComponent in theSource.itsComponents) {
				if (!(theComponent is Transform)) {
					theCopies[theComponent] = theCopy.AddComponent(theComponent.GetType());
				}
			}
			foreach (Transform theChild in theSource.transform.itsChildren) {
				CopyTree(theChild.gameObject, theCopies).transform.parent = theCopy.transform;
			}
			return theCopy;
		}

		/// <summary>A script's public fields, as Unity serializes them; every field of a built-in component.</summary>
		static void CopyFields (Component theSource, Component theCopy, Dictionary<object, object> theCopies) {
			for (Type theClass = theSource.GetType(); theClass != typeof(MonoBehaviour) && theClass != typeof(Component); theClass = theClass.BaseType) {
				foreach (FieldInfo theField in theClass.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Unlike Unity's Instantiate, private fields of scripts are skipped here even
					// when marked to serialize.
					if (theField.IsInitOnly || (theSource is MonoBehaviour && !theField.IsPublic)) {
						continue;
					}
					object theValue = theField.GetValue(theSource);
					object theMapped;
					if (theValue != null && theCopies.TryGetValue(theValue, out theMapped)) {
						theValue = theMapped;
					} else if (theValue is Array) {
						// Arrays are copied shallowly, so references in them still point to the
						// source's objects; Unity remaps such references into the copy as it does
						// for plain fields.
						theValue = ((Array)theValue).Clone();
					}
					theField.SetValue(theCopy, theValue);
				}
			}
		}

		/// <summary>A game object (the scripts destroy no lone component) goes with its children; its behaviours stop and their coroutines end.</summary>
		internal static void DestroyNow (Object theObject) {
			// Only game objects are handled here, and a component throws an InvalidCastException,
			// where Unity's Destroy removes just that component.
			GameObject theGameObject = (GameObject)theObject;
			if (theGameObject.isDestroyed) {
				return;
			}
			List<GameObject> theTree = new List<GameObject>();
			theGameObject.transform.Collect(theTree);
			theGameObject.transform.parent = null;
			foreach (GameObject theMember in theTree) {
				theMember.isDestroyed = true;
				theMember.itsComponents.ForEach(theComponent => theComponent.isDestroyed = true);
			}
			HashSet<GameObject> theGone = new HashSet<GameObject>(theTree);
			itsObjects.RemoveAll(theGone.Contains);
		}
	}
}
