// Stand-in for the Unity engine's services: Time, Input, Debug, Application, PlayerPrefs, Resources,
// Physics, CharacterController, Animator, audio and QualitySettings. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;
	}

	public enum KeyCode { None, Space, Escape }

	public static class Input {
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
		public static bool GetKeyDown (KeyCode key) { return down.Contains(key); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
		public static void LogError (object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// DrawLine does nothing here, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
	}

	public static class Application {
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; }

		// The level loads at the end of the frame.
		public static void LoadLevel (int index) { Host.pendingLevel = index; }
		/// <summary>
		/// An unknown scene name gives index -1, so pendingLevel stays -1, nothing loads and no
		/// error is logged, unlike Unity, which logs an error.
		/// </summary>
		public static void LoadLevel (string name) { LoadLevel(Host.scenes.FindIndex(s => s.name == name)); }
		public static void Quit () { Console.WriteLine("Application.Quit"); }
		public static void OpenURL (string url) { Console.WriteLine("Application.OpenURL " + url); }
	}

	/// <summary>Saved values, kept in PlayerPrefs.txt in the working folder so a later run goes on.</summary>
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values () {
			if (values == null) {
				values = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (string[] p in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 3))
						values[p[0]] = p[1] == "i" ? int.Parse(p[2]) : p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
			}
			return values;
		}

		static void Set (string key, object value) {
			Values()[key] = value;
			// Every Set rewrites the whole file at once, whereas Unity keeps changes in memory
			// until PlayerPrefs.Save or quit.
			File.WriteAllLines(file, values.Select(v => v.Key + "\t" + (v.Value is int ? "i" : v.Value is float ? "f" : "s") + "\t" + Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
		}

		static T Get<T> (string key, T defaultValue) { return Values().TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

		public static int GetInt (string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat (string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString (string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt (string key, int value) { Set(key, value); }
		public static void SetFloat (string key, float value) { Set(key, value); }
		public static void SetString (string key, string value) { Set(key, value); }
		public static bool HasKey (string key) { return Values().ContainsKey(key); }
		public static void DeleteAll () { Values().Clear(); File.Delete(file); }
	}

	public static class Resources {
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Host call: registers what Load(path) returns; a GameObject leaves the scene as a prefab.</summary>
		public static void Add (string path, Object asset) {
			if (asset is GameObject g) Host.MakeAsset(g);
			assets[path] = asset;
		}

		public static Object Load (string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
	}

	/// <summary>Every collider is a sphere of radius around its object.</summary>
	public class Collider : Behaviour {
		public float radius = 0.5f;
	}

	public class CharacterController : Collider {
		/// <summary>
		/// Move only adds the motion, with no collision, sliding or step handling, unlike Unity's
		/// CharacterController.
		/// </summary>
		public void Move (Vector3 motion) { transform.position += motion; }
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics {
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit) {
			hit = new RaycastHit { distance = Mathf.Infinity };
			Vector3 d = direction.normalized;
			foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => c.enabled)) {
				Vector3 toCenter = c.transform.position - origin;
				if (toCenter.magnitude <= c.radius) continue; // the ray starts inside it
				float along = toCenter.x * d.x + toCenter.y * d.y + toCenter.z * d.z;
				float miss = (toCenter - d * along).magnitude;
				if (along <= 0f || miss > c.radius) continue;
				float distance = along - (float)Math.Sqrt(c.radius * c.radius - miss * miss);
				if (distance < hit.distance) hit = new RaycastHit { collider = c, point = origin + d * distance, distance = distance };
			}
			return hit.collider != null;
		}
	}

	public struct AnimatorStateInfo {
		public float normalizedTime;
		internal string state;
		public bool IsName (string name) { return state == name; }
	}

	/// <summary>Plays the clips the host gave it; each clip's events reach its object through SendMessage.</summary>
	public class Animator : Behaviour {
		Dictionary<string, (float length, (float time, string function, object argument)[] events)> clips = new Dictionary<string, (float, (float, string, object)[])>();
		string state;
		float time;

		// A new table, since clones share the prefab's clips.
		public void AddClip (string name, float length, params (float time, string function, object argument)[] events) {
			clips = new Dictionary<string, (float, (float, string, object)[])>(clips) { [name] = (length, events) };
		}

		public void Play (string stateName) { state = stateName; time = 0f; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) {
			float length = state != null && clips.ContainsKey(state) ? clips[state].length : 0f;
			return new AnimatorStateInfo { state = state, normalizedTime = length > 0f ? time / length : 1f };
		}

		internal void Tick (float deltaTime) {
			if (state == null || !clips.ContainsKey(state)) return;
			float from = time;
			time += deltaTime;
			foreach (var e in clips[state].events)
				if (e.time >= from && e.time < time) gameObject.SendMessage(e.function, e.argument);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Once Play is given a clip, isPlaying stays true, since nothing here ever ends playback
		/// as a finished clip would.
		/// </summary>
		public void Play () { isPlaying = clip != null; }
		/// <summary>
		/// PlayClipAtPoint plays nothing here, unlike Unity, which makes a temporary audio object
		/// at the position.
		/// </summary>
		public static void PlayClipAtPoint (AudioClip clip, Vector3 position) { }
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public static class QualitySettings {
		static int level = 3;
		public static int GetQualityLevel () { return level; }
		public static void SetQualityLevel (int index) { level = index; }
	}
}
