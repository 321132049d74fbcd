// Stand-in for the Unity engine: the host that runs frames, sends the scripts' messages,
// destroys objects and clones them (Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		internal static double t, rt;
		public static float time { get { return (float)t; } }
		public static float realtimeSinceStartup { get { return (float)rt; } }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
	}

	public static class Host
	{
		internal static readonly List<GameObject> objs = new List<GameObject>();
		internal static readonly List<Component> all = new List<Component>();
		internal static readonly List<Coroutine> cos = new List<Coroutine>();
		static readonly List<Object> pending = new List<Object>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
		const BindingFlags BF = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Live game objects in creation order.
		public static IEnumerable<GameObject> Objects { get { return objs.ToArray(); } }

		// One frame of realSeconds: Start, Update, coroutines, animators, trigger contacts, destroys.
		public static void Frame(float realSeconds)
		{
			// This stub passes a long frame in full to deltaTime, time and the coroutine timers,
			// while Unity caps deltaTime at Time.maximumDeltaTime.
			Time.rt += realSeconds;
			Time.unscaledDeltaTime = realSeconds;
			Time.deltaTime = realSeconds * Time.timeScale;
			Time.t += Time.deltaTime;
			Time.frameCount++;
			var snap = all.ToArray();
			foreach (var c in snap)
				if (c is MonoBehaviour m && m.live && !m.started) { m.started = true; m.Msg("Start"); }
			// This stub sends only Start and Update; FixedUpdate and LateUpdate, which Unity also
			// sends, never run here.
			foreach (var c in snap)
				if (c is MonoBehaviour m && m.live && m.started) m.Msg("Update");
			foreach (var co in cos.ToArray())
				if (!co.done && co.frame < Time.frameCount && Time.t >= co.until) Step(co);
			foreach (var c in snap)
				if (c is Animator a && a.live) a.Step(Time.deltaTime);
			Triggers();
			while (pending.Count > 0) { var o = pending[0]; pending.RemoveAt(0); Kill(o); }
		}

		// Destroys every object (OnDisable, OnDestroy) and restarts the clock: a fresh world.
		public static void Reset()
		{
			foreach (var g in objs.ToArray()) if (g.transform.p == null) Kill(g);
			objs.Clear(); all.Clear(); cos.Clear(); pending.Clear(); contacts.Clear();
			Time.t = Time.rt = 0;
			Time.deltaTime = Time.unscaledDeltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
		}

		// The application goes to the background (true) or comes back (false).
		public static void Pause(bool paused)
		{
			foreach (var c in all.ToArray())
				if (c is MonoBehaviour m && !m.dead && m.go.activeInHierarchy) Call(m, "OnApplicationPause", paused);
		}

		// Brings a subtree's scripts in line with its active state: Awake the first time, OnEnable / OnDisable.
		internal static void Sync(GameObject g)
		{
			if (g.dead) return;
			foreach (var c in g.comps.ToArray()) SyncC(c);
			foreach (var k in g.transform.kids.ToArray()) Sync(k.go);
		}

		internal static void SyncC(Component c)
		{
			if (c.dead) return;
			bool act = c.go.activeInHierarchy;
			if (act && !c.awoken) { c.awoken = true; c.Msg("Awake"); }
			bool want = !c.dead && c.en && c.go.activeInHierarchy;
			if (want != c.live) { c.live = want; c.Msg(want ? "OnEnable" : "OnDisable"); }
			if (!c.dead && !c.go.activeInHierarchy) StopCo(x => x.o == (object)c);
		}

		// Calls the named method (any visibility, on the class or its bases); false if there is none.
		internal static bool Call(MonoBehaviour m, string name, object arg)
		{
			var at = arg == null ? null : arg.GetType();
			var key = (m.GetType(), name, at);
			if (!methods.TryGetValue(key, out MethodInfo mi))
			{
				var found = new List<MethodInfo>();
				for (var t = m.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
					found.AddRange(t.GetMethods(BF).Where(x => x.Name == name && !x.IsGenericMethod && x.GetParameters().Length <= 1));
				Func<MethodInfo, bool> one = x => x.GetParameters().Length == 1 &&
					(at == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsAssignableFrom(at));
				Func<MethodInfo, bool> none = x => x.GetParameters().Length == 0;
				methods[key] = mi = at != null ? found.FirstOrDefault(one) ?? found.FirstOrDefault(none)
					: found.FirstOrDefault(none) ?? found.FirstOrDefault(one);
			}
			if (mi == null) return false;
			try { mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Console.Error.WriteLine("Exception in " + m + "." + name + ": " + e.InnerException); }
			return true;
		}

		internal static void Send(GameObject g, string name, object arg, SendMessageOptions o, bool children)
		{
			bool any = false;
			var list = children ? g.GetComponentsInChildren<MonoBehaviour>() : g.comps.OfType<MonoBehaviour>().ToArray();
			foreach (var m in list) if (!m.dead && Call(m, name, arg)) any = true;
			if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver on " + g);
		}

		internal static void Step(Coroutine c)
		{
			c.frame = Time.frameCount;
			bool more = false;
			try { more = c.e.MoveNext(); }
			catch (Exception e) { Console.Error.WriteLine("Exception in coroutine of " + c.o + ": " + e); }
			if (c.done) return;
			if (!more) { c.done = true; cos.Remove(c); return; }
			// In this stub, any yield other than WaitForSeconds resumes on the next frame. Unity
			// waits for a yielded Coroutine to finish and resumes WaitForEndOfFrame late in the
			// same frame.
			c.until = c.e.Current is WaitForSeconds w ? Time.t + w.s : 0;
		}

		internal static void StopCo(Predicate<Coroutine> p)
		{
			foreach (var c in cos) if (p(c)) c.done = true;
			cos.RemoveAll(p);
		}

		// Trigger contacts between enabled box colliders of active objects, when one side has a Rigidbody2D.
		static void Triggers()
		{
			// This stub handles every overlapping pair of live box colliders as a trigger, checked
			// once per frame rather than in fixed physics steps, and a pair that parts gets no
			// message. Unity sends trigger messages only when one collider is a trigger and
			// collision messages otherwise, and it sends OnTriggerExit2D when contact ends.
			var cs = all.OfType<Collider2D>().Where(c => c.live).ToArray();
			var lo = new Vector2[cs.Length];
			var hi = new Vector2[cs.Length];
			var rb = new bool[cs.Length];
			for (int i = 0; i < cs.Length; i++) { cs[i].Box(out lo[i], out hi[i]); rb[i] = cs[i].GetComponent<Rigidbody2D>() != null; }
			var now = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < cs.Length; i++)
				if (rb[i])
					for (int j = 0; j < cs.Length; j++)
						if ((!rb[j] || j > i) && cs[i].go != cs[j].go && lo[i].x < hi[j].x && lo[j].x < hi[i].x && lo[i].y < hi[j].y && lo[j].y < hi[i].y)
							now.Add(i < j ? (cs[i], cs[j]) : (cs[j], cs[i]));
			foreach (var pr in now)
			{
				var msg = contacts.Contains(pr) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
				if (!pr.Item1.dead && !pr.Item2.dead) Send(pr.Item1.go, msg, pr.Item2, SendMessageOptions.DontRequireReceiver, false);
				if (!pr.Item1.dead && !pr.Item2.dead) Send(pr.Item2.go, msg, pr.Item1, SendMessageOptions.DontRequireReceiver, false);
			}
			contacts = new HashSet<(Collider2D, Collider2D)>(now);
		}

		internal static void Destroy(Object o)
		{
			if (Object.A(o) && !pending.Contains(o)) pending.Add(o);
		}

		internal static void Kill(Object o)
		{
			if (!Object.A(o)) return;
			if (o is GameObject g)
			{
				for (int phase = 0; phase < 3; phase++) End(g, phase);
				var t = g.transform;
				if (t.p != null) t.p.kids.Remove(t);
				t.p = null;
			}
			else if (o is Component c)
			{
				// Destroying a Transform does nothing in this stub; Unity also refuses, but it
				// logs an error.
				if (c is Transform) return;
				for (int phase = 0; phase < 3; phase++) End(c, phase);
				c.go.comps.Remove(c);
			}
			else o.dead = true;
		}

		// Phase 0 OnDisable, 1 OnDestroy, 2 gone.
		static void End(GameObject g, int phase)
		{
			foreach (var c in g.comps.ToArray()) End(c, phase);
			foreach (var k in g.transform.kids.ToArray()) End(k.go, phase);
			if (phase == 2) { g.dead = true; objs.Remove(g); }
		}

		static void End(Component c, int phase)
		{
			if (c.dead) return;
			if (phase == 0 && c.live) { c.live = false; c.Msg("OnDisable"); }
			if (phase == 1 && c.awoken) { c.awoken = false; c.Msg("OnDestroy"); }
			if (phase == 2) { c.dead = true; all.Remove(c); StopCo(x => x.o == (object)c); }
		}

		// Deep clone as the engine's Instantiate: scripts are new instances with their public and
		// [SerializeField] fields copied; references into the original point at the clone's parts.
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			var src = original as GameObject ?? ((Component)original).go;
			var map = new Dictionary<Object, Object>();
			var root = Copy(src, null, map);
			root.nm = src.nm + "(Clone)";
			root.transform.lp = pos ?? src.transform.position;
			root.transform.le = (rot ?? src.transform.rotation).e;
			foreach (var kv in map.ToArray())
				if (kv.Key is Component c && !(c is Transform)) Fields(c, kv.Value, map);
			Sync(root);
			return map[original];
		}

		static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.nm) { self = s.self };
			var t = g.transform;
			map[s] = g;
			map[s.transform] = t;
			t.lp = s.transform.lp; t.ls = s.transform.ls; t.le = s.transform.le;
			if (parent != null) { t.p = parent; parent.kids.Add(t); }
			foreach (var c in s.comps)
				if (!(c is Transform))
				{
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					g.Attach(n);
					map[c] = n;
				}
			foreach (var k in s.transform.kids) Copy(k.go, t, map);
			return g;
		}

		// Engine parts copy all their state; scripts and [Serializable] classes their serialized fields.
		static void Fields(object s, object d, Dictionary<Object, Object> map)
		{
			if (s is Component c) ((Component)d).en = c.en;
			for (var t = s.GetType(); t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BF))
				{
					var v = f.GetValue(s);
					if (t.Namespace == "UnityEngine")
						f.SetValue(d, v is Object o && map.TryGetValue(o, out Object r) ? r : v);
					else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Conv(f.FieldType, v, map, out v))
						f.SetValue(d, v);
				}
		}

		static bool Conv(Type t, object v, Dictionary<Object, Object> map, out object r)
		{
			r = v;
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (v is Object o && map.TryGetValue(o, out Object c)) r = c;
				return true;
			}
			if (t.IsValueType || t == typeof(string)) return true;
			if (v == null) return false;
			var e = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			if (e != null)
			{
				var a = (IList)v;
				var l = t.IsArray ? Array.CreateInstance(e, a.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < a.Count; i++)
				{
					if (!Conv(e, a[i], map, out object x)) return false;
					if (t.IsArray) l[i] = x; else l.Add(x);
				}
				r = l;
				return true;
			}
			if (t.IsClass && t.Assembly == typeof(Object).Assembly && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
			{
				r = Activator.CreateInstance(v.GetType(), true);
				Fields(v, r, map);
				return true;
			}
			return false;
		}
	}
}
