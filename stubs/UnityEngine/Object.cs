// Stand-in for the Unity engine (UnityEngine): objects, components and the frame loop that Unity
// runs for the scripts. Not the engine: it only lets the scripts run and prints what a person
// would see as one console line, "<object>: <what>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		public static implicit operator bool (Object o) => o is not null && !o.destroyed;

		internal void Say (string what) => Debug.Log (name + ": " + what);

		// Sets a field that shows on the screen and says so when the value changes.
		internal void Set<T> (ref T field, T value, string what)
		{
			if (!EqualityComparer<T>.Default.Equals (field, value)) Say (what);
			field = value;
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			var from = (GameObject)original;
			var copy = new GameObject (from.name + "(Clone)") { active = from.activeSelf };
			foreach (var c in from.components)
				if (c is not Transform) {
					var k = (Component)c.MemberwiseClone ();
					k.gameObject = copy;
					copy.components.Add (k);
				}
			copy.transform.position = position;
			return copy;
		}

		public static void Destroy (Object obj, float t = 0)
		{
			if (t > 0) Engine.pending.Add ((obj, Engine.time + t));
			else obj.Kill ();
		}

		internal virtual void Kill () => destroyed = true;
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool active = true;
		public Transform transform { get; }
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public GameObject (string name = "New Game Object")
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public void SetActive (bool value) => Set (ref active, value, value ? "shown" : "hidden");

		public T AddComponent<T> () where T : Component, new() => (T)AddComponent (typeof (T));

		Component AddComponent (Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes (typeof (RequireComponent), true))
				if (!components.Exists (r.type.IsInstanceOfType)) AddComponent (r.type);
			var c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () where T : Component => (T)components.Find (c => c is T);

		// Calls the method on each component that has it, the value converted to its parameter.
		public void SendMessage (string methodName, object value = null)
		{
			bool found = false;
			foreach (var c in components.ToArray ()) {
				var m = c.GetType ().GetMethod (methodName, Engine.flags);
				if (m == null) continue;
				found = true;
				Engine.Run (() => m.Invoke (c, m.GetParameters ().Length == 0 ? null
					: new[] { Convert.ChangeType (value, m.GetParameters ()[0].ParameterType, CultureInfo.InvariantCulture) }));
			}
			if (!found) Debug.Log (name + ": no method " + methodName);
		}

		public static GameObject Find (string name) => Engine.objects.Find (o => o.name == name && o.activeInHierarchy);

		internal override void Kill ()
		{
			if (destroyed) return;
			Say ("destroyed");
			transform.parent = null;
			foreach (var child in transform.children.ToArray ()) child.gameObject.Kill ();
			foreach (var c in components) c.destroyed = true;
			destroyed = true;
			Engine.objects.Remove (this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;
	}

	public class Transform : Component
	{
		Transform _parent;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 position, localPosition, eulerAngles;

		public Transform parent {
			get => _parent;
			set {
				_parent?.children.Remove (this);
				_parent = value;
				value?.children.Add (this);
			}
		}

		public void RotateAround (Vector3 axis, float angle) => eulerAngles += axis * angle;
	}

	[AttributeUsage (AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent (Type type) => this.type = type;
	}

	/// <summary>
	/// The host's side of the engine: a new empty scene, and one frame at a time.
	/// </summary>
	public static class Engine
	{
		internal const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<(Object obj, float at)> pending = new List<(Object, float)> ();
		internal static float time;

		public static void NewScene ()
		{
			objects.Clear ();
			pending.Clear ();
			time = 0;
			Input.touches = new Touch[0];
			AudioListener.pause = false;
		}

		// One frame: the new scripts' Awake and Start, then Update, then the destroys that are due.
		// A touch that ended is seen by this one frame only.
		public static void Frame (float deltaTime)
		{
			Time.deltaTime = deltaTime;
			time += deltaTime;
			foreach (var b in StartScripts ())
				if (b && b.gameObject.activeInHierarchy && b.started) Call (b, "Update");
			Input.touches = Array.FindAll (Input.touches, t => t.phase < TouchPhase.Ended);
			foreach (var p in pending.FindAll (p => p.at <= time)) {
				pending.Remove (p);
				p.obj.Kill ();
			}
		}

		// Awake once on every script of an active object, then Start once. Unity runs them at the
		// start of a frame, before it delivers a tap, so the host calls this before a message too.
		public static List<MonoBehaviour> StartScripts ()
		{
			var scripts = new List<MonoBehaviour> ();
			foreach (var o in objects.ToArray ())
				foreach (var c in o.components)
					if (c is MonoBehaviour b) scripts.Add (b);
			foreach (var b in scripts)
				if (b && b.gameObject.activeInHierarchy && !b.awoken) { b.awoken = true; Call (b, "Awake"); }
			foreach (var b in scripts)
				if (b && b.gameObject.activeInHierarchy && b.awoken && !b.started) { b.started = true; Call (b, "Start"); }
			return scripts;
		}

		static void Call (MonoBehaviour b, string method)
		{
			var m = b.GetType ().GetMethod (method, flags);
			if (m != null) Run (() => m.Invoke (b, null));
		}

		// An exception in a script is printed, as in Unity's console, and the run goes on.
		internal static void Run (Action action)
		{
			try { action (); }
			catch (Exception e) {
				e = e.InnerException ?? e;
				Debug.Log (e.GetType ().Name + ": " + e.Message);
			}
		}
	}
}
