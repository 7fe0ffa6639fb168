// Stand-in for the Unity engine (UnityEngine): only the members that the game's scripts, the example
// and the tests call. Engine, PlayerPrefs.UseFile and Engine.Press are the stand-in's own calls for
// the host (example and tests): the scene registry and the frame loop that the engine would run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class HideInInspector : Attribute { }

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float d = Distance(current, target);
			return d <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / d);
		}
	}

	public struct Quaternion { }

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color blue { get { return new Color(0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 1, 0); } }

		/// <summary>
		/// Compares every channel exactly, unlike Unity, whose Color equality allows a small
		/// tolerance.
		/// </summary>
		public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }
		public override bool Equals(object other) { return other is Color && this == (Color)other; }
		public override int GetHashCode() { return (r, g, b, a).GetHashCode(); }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>Copies the object that the component sits on, with its children and components.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
		{
			GameObject source = original.gameObject, copy = source.Copy(null);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeInHierarchy)
				copy.Enabled();
			return (T)copy.components[source.components.IndexOf(original)];
		}

		/// <summary>Components of type T on active objects, in scene order.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		internal void CopyTo(GameObject to)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = to;
			to.components.Add(copy);
		}
	}

	public class Behaviour : Component
	{
		bool on = true;
		internal bool started;

		public bool enabled
		{
			get { return on; }
			// Turning a behaviour off sends nothing here, unlike Unity, which sends OnDisable.
			set
			{
				bool was = isActiveAndEnabled;
				on = value;
				if (!was && isActiveAndEnabled)
					Engine.Send(this, "OnEnable");
			}
		}

		public bool isActiveAndEnabled { get { return on && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine up to its first yield; the frame loop resumes it.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Step(this, routine);
		}
	}

	public class GameObject : Object
	{
		bool active = true;
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// No Awake is sent, and deactivating sends no OnDisable, unlike Unity, which sends both.
		/// </summary>
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy)
				Enabled();
		}

		// Sends OnEnable to what has just become active, this object and its active children.
		internal void Enabled()
		{
			foreach (Behaviour b in components.OfType<Behaviour>().Where(b => b.enabled).ToList())
				Engine.Send(b, "OnEnable");
			foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf).ToList())
				child.gameObject.Enabled();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}

		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(name) { tag = tag, active = active };
			copy.transform.parent = parent;
			copy.transform.local = transform.local;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components.Skip(1))
				c.CopyTo(copy);
			foreach (Transform child in transform.children)
				child.gameObject.Copy(copy.transform);
			return copy;
		}
	}

	public class Transform : Component
	{
		Transform up;
		internal Vector3 local;
		internal readonly List<Transform> children = new List<Transform>();
		public Quaternion rotation { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		/// <summary>Setting it keeps the world position, as in the engine.</summary>
		public Transform parent
		{
			get { return up; }
			set
			{
				Vector3 world = position;
				up?.children.Remove(this);
				up = value;
				up?.children.Add(this);
				position = world;
			}
		}

		public Vector3 position
		{
			// The world position is the parent's position plus the local offset, ignoring parent
			// rotation and scale, unlike Unity, which applies both.
			get { return up == null ? local : up.position + local; }
			set { local = up == null ? value : value - up.position; }
		}

		public Transform root { get { return up == null ? this : up.root; } }
		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}

		public Color GetColor(string name)
		{
			return colors.TryGetValue(name, out Color c) ? c : default(Color);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Prints the clip's name instead of playing it.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public class Animation : Behaviour
	{
		public void Play(string animation)
		{
			Console.WriteLine("animation: " + name + " " + animation);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Every frame lasts a fixed 0.02 s, and time counts frames only, unlike Unity, where both
		/// follow the real clock.
		/// </summary>
		public static float deltaTime { get { return Engine.frameTime; } }
		public static float time { get { return Engine.frame * Engine.frameTime; } }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

		/// <summary>True on the first frame of a hold only.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return held.Contains(key) && !heldBefore.Contains(key);
		}
	}

	public static class Application
	{
		/// <summary>The scene is replaced at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.nextScene = name;
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		static string file;

		public static int GetInt(string key)
		{
			return ints.TryGetValue(key, out int value) ? value : 0;
		}

		/// <summary>
		/// Writes the file on every call, unlike Unity, which writes to disk on Save or at quit.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			ints[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			ints.Clear();
			Save();
		}

		public static void Save()
		{
			if (file != null)
				File.WriteAllLines(file, ints.Select(p => p.Key + "=" + p.Value));
		}

		/// <summary>Host: keeps the ints in this file, starting from what it holds.</summary>
		public static void UseFile(string path)
		{
			file = path;
			if (File.Exists(path))
				foreach (string[] pair in File.ReadAllLines(path).Select(l => l.Split('=')))
					ints[pair[0]] = int.Parse(pair[1]);
		}
	}

	/// <summary>
	/// The host's side of the stand-in: scenes registered by name, and the frame loop. Each frame
	/// advances the clock by frameTime, calls Start once on behaviours that have not started, then
	/// Update on enabled behaviours of active objects, resumes the coroutines whose wait has passed,
	/// and then loads the scene that Application.LoadLevel asked for.
	/// </summary>
	public static class Engine
	{
		public const float frameTime = 0.02f;
		public static int frame;
		public static string scene;
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static string nextScene;
		static bool loading;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<(MonoBehaviour owner, IEnumerator body, float wake)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public static void AddScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>Replaces the scene by a new build of the one registered under name.</summary>
		public static void LoadScene(string name)
		{
			Console.WriteLine("scene: " + name);
			objects.Clear();
			routines.Clear();
			scene = name;
			loading = true;
			scenes[name]();
			loading = false;
			foreach (GameObject root in objects.Where(o => o.transform.parent == null && o.activeSelf).ToList())
				root.Enabled();
		}

		public static void Frame()
		{
			frame++;
			foreach (Behaviour b in Live().Where(b => !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
			foreach (Behaviour b in Live().Where(b => b.started))
				if (b.isActiveAndEnabled)
					Send(b, "Update");
			foreach (var r in routines.Where(r => r.wake <= Time.time + frameTime / 2).ToList())
			{
				routines.Remove(r);
				if (r.owner.gameObject.activeInHierarchy)
					Step(r.owner, r.body);
			}
			Input.heldBefore.Clear();
			Input.heldBefore.UnionWith(Input.held);
			Input.held.Clear();
			if (nextScene != null)
			{
				string name = nextScene;
				nextScene = null;
				LoadScene(name);
			}
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / frameTime); n > 0; n--)
				Frame();
		}

		/// <summary>Runs one frame with the key held; presses in a row hold it down.</summary>
		public static void Press(KeyCode key)
		{
			Input.held.Add(key);
			Frame();
		}

		static List<Behaviour> Live()
		{
			return Object.FindObjectsOfType<Behaviour>().Where(b => b.enabled).ToList();
		}

		internal static void Step(MonoBehaviour owner, IEnumerator body)
		{
			try
			{
				if (body.MoveNext())
					routines.Add((owner, body, Time.time + ((body.Current as WaitForSeconds)?.seconds ?? 0)));
			}
			catch (Exception e)
			{
				Report(owner, e);
			}
		}

		internal static void Send(Behaviour b, string message)
		{
			if (loading)
				return;
			(Type, string) key = (b.GetType(), message);
			if (!messages.TryGetValue(key, out MethodInfo m))
				messages[key] = m = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				m?.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				Report(b, e.InnerException);
			}
		}

		// Printed and passed over, as the engine does.
		static void Report(Object where, Exception e)
		{
			Console.WriteLine(e.GetType().Name + " in " + where.GetType().Name + ": " + e.Message);
		}
	}
}
