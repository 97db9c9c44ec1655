// Stand-in for the engine (Unity): EngineHost, the host's entry (frames, life cycle, scenes, assets, reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public static class EngineHost {
		public static TextWriter Output = Console.Out;
		public static event Action OnReset;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Object> toDestroy = new List<Object>();
		static List<MonoBehaviour> loading;
		static int loadingDepth;
		internal static bool inFrame;

		public static void Reset() {
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); scenes.Clear(); toDestroy.Clear();
			loading = null; loadingDepth = 0; inFrame = false;
			Time.t = 0; Time.deltaTime = 0; Time.frameCount = 0; Time.clock.Restart();
			Input.down.Clear(); Input.SetMouse(false, Vector3.zero); Input.mouseDown = Input.mouseUp = false;
			Input.deviceOrientation = DeviceOrientation.Portrait;
			Screen.SetSize(720, 1280);
			Application.logCallback = null; Application.isQuitRequested = false; Application.targetFrameRate = -1;
			Application.persistentDataPath = Application.defaultDataPath;
			QualitySettings.vSyncCount = 1;
			PlayerPrefs.Reset(); Resources.assets.Clear();
			Random.seed = 0;
			OnReset?.Invoke();
		}

		public static void RegisterScene(string name, Action builder) => scenes[name] = builder;

		public static IDisposable Loading() {
			if (loadingDepth++ == 0) loading = new List<MonoBehaviour>();
			return new Loader();
		}
		sealed class Loader : IDisposable {
			bool closed;
			public void Dispose() {
				if (closed || (closed = true) && --loadingDepth > 0) return;
				var q = loading; loading = null;
				foreach (var b in q) b.live = !b.gameObject.asset;
				foreach (var b in q) Activate(b);
			}
		}

		public static void MakeAsset(GameObject go) {
			go.asset = true;
			foreach (var c in go.components) if (c is MonoBehaviour b) b.live = false;
			foreach (var t in go.transform.children) MakeAsset(t.gameObject);
		}

		public static void Step(float dt) {
			Time.frameCount++; Time.deltaTime = dt; Time.t += dt; inFrame = true;
			for (int i = 0; i < behaviours.Count; i++) {
				var b = behaviours[i];
				if (!b.started && b.awoken && Runs(b)) { b.started = true; if (Call(b, "Start") is IEnumerator r) StartCoroutine(b, r); }
			}
			Each("Update");
			Resume(false);
			Each("LateUpdate");
			inFrame = false;
			Resume(true);
			while (toDestroy.Count > 0) { var l = toDestroy.ToArray(); toDestroy.Clear(); foreach (var o in l) DestroyNow(o); }
			behaviours.RemoveAll(b => b.destroyed); coroutines.RemoveAll(c => c.done); objects.RemoveAll(o => o.destroyed);
			Input.down.Clear(); Input.mouseDown = Input.mouseUp = false;
		}

		static bool Runs(MonoBehaviour b) => b.live && !b.destroyed && b._enabled && b.gameObject.activeInHierarchy;
		static void Each(string message) {
			for (int i = 0; i < behaviours.Count; i++) { var b = behaviours[i]; if (b.started && Runs(b)) Call(b, message); }
		}
		static void Resume(bool endOfFrame) {
			for (int i = 0; i < coroutines.Count; i++) { var c = coroutines[i]; if (!c.done && c.Ready(endOfFrame)) c.Advance(); }
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		// Life cycle
		internal static void Created(Component c) {
			if (!(c is MonoBehaviour b)) return;
			behaviours.Add(b);
			if (c.gameObject.asset) return;
			if (loading != null) loading.Add(b);
			else { b.live = true; Activate(b); }
		}
		static void Activate(MonoBehaviour b) {
			if (!b.live || b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b._enabled && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable"); }
		}
		static void Disable(MonoBehaviour b) { if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); } }
		internal static void EnabledChanged(Behaviour bh) {
			if (bh is MonoBehaviour b) { if (b._enabled) Activate(b); else Disable(b); }
		}
		internal static void ActiveChanged(GameObject go, bool nowActive) {
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour b) { if (nowActive) Activate(b); else { Disable(b); b.StopAllCoroutines(); } }
			foreach (var t in go.transform.children.ToArray()) if (t.gameObject.active) ActiveChanged(t.gameObject, nowActive);
		}

		// Destroy
		internal static void Destroy(Object o) {
			if ((object)o == null || o.destroyed || o.pendingDestroy) return;
			o.pendingDestroy = true;
			toDestroy.Add(o);
		}
		static void DestroyNow(Object o) {
			if (o.destroyed) return;
			if (o is GameObject go) {
				foreach (var c in go.components.ToArray()) DestroyComponent(c);
				foreach (var t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
				go.transform._parent?.children.Remove(go.transform);
			} else if (o is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
			o.destroyed = true;
		}
		static void DestroyComponent(Component c) {
			if (c is MonoBehaviour b) { Disable(b); b.StopAllCoroutines(); if (b.awoken) Call(b, "OnDestroy"); }
			c.destroyed = true;
		}

		// Messages
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo Method(Type type, string name) {
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
			return methods[(type, name)] = m;
		}
		static object Call(Component c, string name, object arg = null) {
			var m = Method(c.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options) {
			bool found = false;
			if (go.activeInHierarchy)
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && Method(c.GetType(), name) != null) { found = true; Call(c, name, value); }
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Find
		internal static List<Object> Find(Type type, bool inactive) {
			var l = new List<Object>();
			foreach (var go in objects) {
				if (go.destroyed || go.asset || !inactive && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}

		// Instantiate
		internal static Object Clone(Object original) {
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var made = new List<Component>();
			var go = CopyTree(src, null, map, made);
			go.name = src.name + "(Clone)";
			go.transform.localPosition = src.transform.position;
			go.transform.localRotation = src.transform.rotation;
			foreach (var kv in map) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
			foreach (var c in made) Created(c);
			return map[original];
		}
		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> made) {
			var go = new GameObject(src.name) { active = src.active, tag = src.tag };
			Transform s = src.transform, t = go.transform;
			map[src] = go; map[s] = t;
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			t._parent = parent; parent?.children.Add(t);
			foreach (var c in src.components) {
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
				map[c] = n; made.Add(n);
			}
			foreach (var ch in s.children) CopyTree(ch.gameObject, t, map, made);
			return go;
		}
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		/// <summary>
		/// Every instance field declared below MonoBehaviour is carried over, private ones
		/// included, except delegates. Unity's Instantiate copies only the fields its serializer
		/// keeps, so a private field without SerializeField gets its initializer value in Unity but
		/// the original's value here.
		/// </summary>
		static void CopyFields(Component src, Object dst, Dictionary<Object, Object> map) {
			if (!fieldCache.TryGetValue(src.GetType(), out var fields)) {
				fields = new List<FieldInfo>();
				for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) fields.Add(f);
				fieldCache[src.GetType()] = fields;
			}
			foreach (var f in fields) f.SetValue(dst, CopyValue(f.GetValue(src), f.GetValue(dst), map));
		}
		static object Remap(object v, Dictionary<Object, Object> map) => v is Object o && map.TryGetValue(o, out var m) ? m : v;
		static object CopyValue(object v, object fresh, Dictionary<Object, Object> map) {
			switch (v) {
				case null: return null;
				case Object _: return Remap(v, map);
				case Array a:
					var r = (Array)a.Clone();
					for (int i = 0; i < r.Length && !a.GetType().GetElementType().IsValueType; i++) r.SetValue(Remap(r.GetValue(i), map), i);
					return r;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) nl.Add(Remap(e, map));
					return nl;
				// A reference that is not a list, an array or an engine object keeps the clone's
				// own initializer value, or is shared with the original when that value is null.
				// Unity copies serializable classes by value instead.
				default: return v is ValueType || v is string || fresh == null ? v : fresh;
			}
		}
	}
}
