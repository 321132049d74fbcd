// Stand-in for the Unity engine: objects, game objects, components and scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type type) { m_Type0 = type; }
	}

	public class Object
	{
		internal string nm = "";
		internal bool dead;

		public virtual string name { get { return nm; } set { nm = value; } }

		// A destroyed object (or a component never attached to a game object) counts as null.
		internal static bool A(Object o) { return (object)o != null && !o.dead && !(o is Component c && (object)c.go == null); }
		public static bool operator ==(Object a, Object b) { return A(a) || A(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return A(o); }
		/// <summary>
		/// Plain reference identity here, while Unity's Equals follows the == rules, so there a
		/// destroyed object equals null.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { Host.Destroy(o); }
		public static void DestroyImmediate(Object o) { Host.Kill(o); }
		/// <summary>
		/// Does nothing here, while Unity keeps the object alive through scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }
		public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position, rotation); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name = "New Game Object")
		{
			nm = name;
			Host.objs.Add(this);
			transform = new Transform();
			Attach(transform);
		}

		internal void Attach(Component c) { c.go = this; comps.Add(c); Host.all.Add(c); }

		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && !dead && (transform.p == null || transform.p.go.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (self == value || dead) return;
			self = value;
			Host.Sync(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (!comps.Exists(x => r.m_Type0.IsInstanceOfType(x))) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			Host.SyncC(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in comps) if (c is T r) return r;
			return default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			Collect(l, includeInactive);
			return l.ToArray();
		}
		void Collect<T>(List<T> l, bool inc)
		{
			if (!inc && !activeInHierarchy) return;
			foreach (var c in comps) if (c is T r) l.Add(r);
			foreach (var k in transform.kids) k.go.Collect(l, inc);
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var a = GetComponentsInChildren<T>(includeInactive);
			return a.Length > 0 ? a[0] : default(T);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.p)
				foreach (var c in t.go.comps) if (c is T r) return r;
			return default(T);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{ Host.Send(this, methodName, value, options, false); }
		public void SendMessage(string methodName, SendMessageOptions options) { Host.Send(this, methodName, null, options, false); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{ Host.Send(this, methodName, value, options, true); }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool en = true, awoken, live, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{ go.SendMessage(methodName, value, options); }

		// Lifecycle hook: scripts get the message by name; engine parts override what they need.
		internal virtual void Msg(string m) { }
	}

	public class Behaviour : Component
	{
		public bool enabled
		{
			get { return en; }
			set { en = value; if (go != null && !dead) Host.SyncC(this); }
		}
	}

	public sealed class Coroutine
	{
		internal IEnumerator e;
		internal MonoBehaviour o;
		internal int frame;
		internal double until;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal float s;
		public WaitForSeconds(float seconds) { s = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal override void Msg(string m) { Host.Call(this, m, null); }

		// Runs to the first yield now; then yield null waits a frame, WaitForSeconds waits scaled time.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object is inactive: " + this);
				return null;
			}
			var c = new Coroutine { e = routine, o = this };
			Host.cos.Add(c);
			Host.Step(c);
			return c;
		}
		public void StopCoroutine(IEnumerator routine) { Host.StopCo(x => x.o == this && x.e == routine); }
		public void StopAllCoroutines() { Host.StopCo(x => x.o == this); }
	}
}
