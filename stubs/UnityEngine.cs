// Stand-in for the Unity engine (UnityEngine), which can't be had here: only the members that the
// game's scripts and the example call, enough for the scripts to run outside the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {

	public class Object {
		public string name { get; set; }

		// Destroying a GameObject calls OnDestroy on its scripts and its children's, then takes it
		// out of its parent.
		public static void Destroy (Object obj) {
			if (obj is GameObject go) {
				go.Send ("OnDestroy", false);
				go.transform.parent = null;
			}
		}
	}

	public class GameObject : Object {
		private readonly List<Component> mComponents = new List<Component> ();
		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			mComponents.Add (transform);
		}

		public void SetActive (bool value) {
			activeSelf = value;
			if (value)
				Send ("Start", true);
		}

		public T GetComponent<T> () where T : Component {
			return (T)mComponents.Find (c => c is T);
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T ();
			c.gameObject = this;
			mComponents.Add (c);
			Call (c, "Awake");
			Send ("Start", true);
			return c;
		}

		public bool activeInHierarchy {
			get {
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.activeSelf)
						return false;
				return true;
			}
		}

		// Calls the method on the scripts of this object and its children: Start on each script not yet
		// started, where the object is active in the hierarchy; OnDestroy on each started one.
		internal void Send (string method, bool start) {
			if (start && !activeInHierarchy)
				return;
			foreach (Component c in mComponents.ToArray ()) {
				MonoBehaviour script = c as MonoBehaviour;
				if (script == null || script.started == start)
					continue;
				script.started = true;
				Call (script, method);
			}
			foreach (Transform child in transform.children.ToArray ())
				child.gameObject.Send (method, start);
		}

		internal static void Call (object target, string method) {
			target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (target, null);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component {
		private Transform mParent;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition { get; set; }

		public Transform parent {
			get { return mParent; }
			set {
				mParent?.children.Remove (this);
				mParent = value;
				value?.children.Add (this);
			}
		}

		// Finds a child by its path, names parted by '/'; null where there is no such child.
		public Transform FindChild (string path) {
			Transform t = this;
			foreach (string part in path.Split ('/'))
				t = t?.children.Find (c => c.gameObject.name == part);
			return t;
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;
		private readonly Dictionary<string, CancellationTokenSource> mInvokes = new Dictionary<string, CancellationTokenSource> ();

		// Runs the named method of this script once after the delay, on a timer.
		public void Invoke (string methodName, float time) {
			CancellationTokenSource source;
			lock (mInvokes) {
				if (!mInvokes.TryGetValue (methodName, out source))
					mInvokes[methodName] = source = new CancellationTokenSource ();
			}
			Task.Delay ((int)(time * 1000), source.Token).ContinueWith (_ => GameObject.Call (this, methodName), TaskContinuationOptions.OnlyOnRanToCompletion);
		}

		public void CancelInvoke (string methodName) {
			lock (mInvokes) {
				if (mInvokes.Remove (methodName, out CancellationTokenSource source))
					source.Cancel ();
			}
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public static class Application {
		// PERSISTENT_DATA_PATH where it is set, else a folder for the game in the user's local data.
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable ("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty (path))
					path = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "UpdateScene");
				return Directory.CreateDirectory (path).FullName;
			}
		}
	}

	public class AudioClip : Object {
	}

	// The sound device is not rebuilt: a clip played is a line printed.
	public class AudioSource : Component {
		public void PlayOneShot (AudioClip clip) {
			Console.WriteLine ("(sound) " + clip.name + " plays");
		}
	}
}
