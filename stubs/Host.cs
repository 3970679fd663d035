// Stand-in for the Unity engine's player loop and scene manager: the host calls that run frames, load
// scenes and press keys. Used by the example and the tests in place of the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	public static class Host {
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Object> destroys = new List<Object>();
		internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static int pendingLevel = -1;
		static List<Component> awakes; // queued while a scene is built, so its fields are set first
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public static void AddScene (string name, Action build) { scenes.Add((name, build)); }

		public static void Press (KeyCode key) { Input.next.Add(key); }

		/// <summary>Forgets every object, scene and asset, and the frame state.</summary>
		public static void Reset () {
			scene.Clear(); destroys.Clear(); scenes.Clear(); Resources.assets.Clear(); Input.next.Clear();
			pendingLevel = -1; Application.loadedLevel = -1; Time.timeScale = 1f;
		}

		public static void Frame (float deltaTime) {
			Input.down = new HashSet<KeyCode>(Input.next);
			Input.next.Clear();
			Time.deltaTime = deltaTime * Time.timeScale;
			foreach (Behaviour b in Behaviours())
				if (!b.started && b.isActiveAndEnabled) { b.started = true; Message(b, "Start"); }
			foreach (Behaviour b in Behaviours()) Message(b, "Update");
			foreach (Animator a in Behaviours().OfType<Animator>()) a.Tick(Time.deltaTime);
			foreach (Behaviour b in Behaviours()) Message(b, "LateUpdate");
			foreach (Object o in destroys.ToList()) Remove(o);
			destroys.Clear();
			if (pendingLevel >= 0) Load();
		}

		static List<Behaviour> Behaviours () {
			return scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
		}

		static void Message (Behaviour b, string name) {
			if (!b.started || !b.isActiveAndEnabled) return;
			MethodInfo m = Method(b.GetType(), name);
			if (m != null) Invoke(m, b, null);
		}

		// Unity finds a message on the most derived class that declares it, private or not.
		static MethodInfo Method (Type type, string name) {
			if (!messages.TryGetValue((type, name), out MethodInfo found)) {
				for (Type t = type; found == null && t != typeof(Behaviour); t = t.BaseType)
					found = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				messages[(type, name)] = found;
			}
			return found;
		}

		internal static void Invoke (MethodInfo m, object target, object[] args) {
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		internal static void Awake (Component c) {
			if (awakes != null) awakes.Add(c);
			else if (c is Behaviour) {
				// Awake runs here even on an inactive object, unlike Unity, which waits until the
				// object is first activated.
				MethodInfo m = Method(c.GetType(), "Awake");
				if (m != null) Invoke(m, c, null);
			}
		}

		/// <summary>
		/// Removal sends no OnDestroy message to the destroyed behaviours, unlike Unity, which
		/// calls OnDestroy on each one.
		/// </summary>
		static void Remove (Object o) {
			if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; return; }
			GameObject g = (GameObject)o;
			if (g.destroyed) return;
			foreach (Transform child in g.transform.children.ToList()) Remove(child.gameObject);
			g.transform.parent = null;
			g.destroyed = true;
			foreach (Component k in g.components) k.destroyed = true;
			scene.Remove(g);
		}

		static void Load () {
			int level = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject g in scene.Where(g => g.transform.parent == null && !g.kept).ToList()) Remove(g);
			Application.loadedLevel = level;
			Application.loadedLevelName = scenes[level].name;
			awakes = new List<Component>();
			try { scenes[level].build(); }
			finally {
				List<Component> built = awakes;
				awakes = null;
				built.ForEach(Awake);
			}
		}

		/// <summary>Takes an object out of the scene as an asset, with its children.</summary>
		internal static void MakeAsset (GameObject g) {
			g.asset = true;
			scene.Remove(g);
			foreach (Transform child in g.transform.children) MakeAsset(child.gameObject);
		}

		internal static GameObject Clone (GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, null, map);
			copy.name = original.name + "(Clone)";
			List<Component> made = map.Values.OfType<Component>().Where(c => !(c is Transform)).ToList();
			// References to the original's own parts point at the clone's parts.
			foreach (Component c in made)
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
						object value = f.GetValue(c);
						if (value is Object o && map.ContainsKey(o)) f.SetValue(c, map[o]);
						else if (value is Object[] array) {
							Array list = (Array)array.Clone();
							for (int i = 0; i < list.Length; i++)
								if (array[i] != null && map.ContainsKey(array[i])) list.SetValue(map[array[i]], i);
							f.SetValue(c, list);
						}
					}
			made.ForEach(Awake);
			return copy;
		}

		static GameObject Copy (GameObject original, Transform parent, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(original.name) { tag = original.tag, active = original.active };
			g.transform.parent = parent;
			g.transform.localPosition = original.transform.localPosition;
			g.transform.rotation = original.transform.rotation;
			g.transform.localScale = original.transform.localScale;
			map[original] = g;
			map[original.transform] = g.transform;
			foreach (Component c in original.components.Skip(1)) {
				// The copy is shallow and takes every field, private ones too, so lists and arrays
				// other than Object arrays stay shared with the original, whereas Unity's
				// Instantiate copies serialized fields deeply and leaves unserialized ones at
				// their defaults.
				Component k = (Component)c.Copy();
				k.gameObject = g;
				if (k is Behaviour b) b.started = false;
				g.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in original.transform.children) Copy(child.gameObject, g.transform, map);
			return g;
		}
	}
}
