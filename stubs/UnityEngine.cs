// Stand-in for the Unity engine: a plain scene of objects and a frame loop (Engine) that a host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine;

public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
	public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Vector2
{
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Color
{
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public override string ToString() => FormattableString.Invariant($"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})");
}

public struct Quaternion
{
	public static Quaternion identity => new Quaternion();
}

public struct Bounds
{
	public Vector3 min, max;
}

public class RequireComponent : Attribute
{
	public RequireComponent(Type type) { }
}

public class Object
{
	public string name { get; set; }
	internal bool destroyed;

	/// <summary>
	/// The rotation argument is ignored and components are copied field by field without Awake,
	/// unlike Unity, which applies the rotation and calls Awake on the copy's active scripts.
	/// </summary>
	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
	{
		GameObject copy = Clone(original);
		copy.name += "(Clone)";
		copy.transform.position = position;
		return copy;
	}

	static GameObject Clone(GameObject original)
	{
		GameObject copy = new GameObject(original.name);
		copy.transform.localScale = original.transform.localScale;
		foreach (Component c in original.components.Where(c => !(c is Transform)))
		{
			Component k = (Component)c.MemberwiseClone();
			k.gameObject = copy;
			k.started = false;
			copy.components.Add(k);
		}
		foreach (Transform child in original.transform.children)
		{
			Transform t = Clone(child.gameObject).transform;
			t.parent = copy.transform;
			t.local = child.local;
		}
		return copy;
	}

	public static void Destroy(Object o) => Engine.removals.Add(o);

	/// <summary>
	/// Only a GameObject is accepted, so a component throws on the cast, unlike Unity, which keeps
	/// that component's whole object.
	/// </summary>
	public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;

	public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

	public override string ToString() => name;
}

public class GameObject : Object
{
	internal readonly List<Component> components = new List<Component>();
	internal bool kept;
	public bool activeSelf { get; private set; } = true;
	public Transform transform { get; }

	public GameObject(string name)
	{
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.objects.Add(this);
	}

	internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	public void SetActive(bool value) => activeSelf = value;

	public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

	public T[] GetComponents<T>() => components.OfType<T>().ToArray();

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

	public Component AddComponent(Type type)
	{
		Component c = (Component)Activator.CreateInstance(type);
		c.gameObject = this;
		components.Add(c);
		Engine.Call(c, "Awake");
		return c;
	}

	/// <summary>
	/// Passes any number of arguments, converted to the parameter types, and quietly skips
	/// components without a matching method; Unity's SendMessage passes at most one value and logs
	/// an error when no receiver is found.
	/// </summary>
	public void SendMessage(string method, params object[] args)
	{
		foreach (Component c in components.ToArray()) Engine.Call(c, method, args);
	}
}

public class Component : Object
{
	internal bool started;
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
	internal Vector3 local;
	Transform parentTransform;
	internal readonly List<Transform> children = new List<Transform>();
	public Vector3 localScale = new Vector3(1, 1, 1);
	/// <summary>
	/// A plain field that Rotate adds to and that is never wrapped, so angles can be negative;
	/// Unity rotates in local space and returns eulerAngles within 0 to 360.
	/// </summary>
	public Vector3 eulerAngles;

	/// <summary>
	/// The parent's position is simply added, ignoring its rotation and scale, unlike Unity, where
	/// a child's world position follows both.
	/// </summary>
	public Vector3 position
	{
		get => parentTransform == null ? local : parentTransform.position + local;
		set => local = parentTransform == null ? value : value - parentTransform.position;
	}

	public Transform parent
	{
		get => parentTransform;
		set
		{
			Vector3 world = position;
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
			position = world;
		}
	}

	public Transform GetChild(int index) => children[index];

	public void Rotate(Vector3 angles) => eulerAngles += angles;
}

public class Behaviour : Component
{
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
	public void StartCoroutine(string method) =>
		StartCoroutine((IEnumerator)GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null));

	public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, steps = routine });

	public void InvokeRepeating(string method, float delay, float rate) =>
		Engine.invokes.Add(new Engine.Invoke { owner = this, method = method, next = Engine.time + delay, rate = rate });

	public void CancelInvoke() => Engine.invokes.RemoveAll(v => v.owner == this);

	public static void print(object message) => Debug.Log(message);
}

public class Camera : Behaviour
{
	/// <summary>
	/// The first enabled camera on an active object, with no tag check, unlike Unity, which takes
	/// the first enabled camera tagged MainCamera.
	/// </summary>
	public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled);

	// An orthographic camera: 100 screen pixels a world unit, the screen's centre (640, 360) at the camera.
	public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x - 640) / 100, (p.y - 360) / 100, p.z);
}

public class Renderer : Behaviour
{
	public Bounds bounds => new Bounds { min = transform.position - transform.localScale * 0.5f, max = transform.position + transform.localScale * 0.5f };
}

public class MeshRenderer : Renderer { }

public class BoxCollider : Component { }

public class AudioSource : Behaviour
{
	public bool isPlaying;
	public void Play() => isPlaying = true;
	public void Stop() => isPlaying = false;
}

public enum KeyCode { Escape }

public static class Input
{
	public static Vector3 mousePosition;
	public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key) && !Engine.keysBefore.Contains(key);
}

public static class Cursor
{
	public static bool visible = true;
}

public static class Debug
{
	public static void Log(object message) => Console.WriteLine(message);
}

public static class PlayerPrefs
{
	internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
	public static void SetInt(string key, int value) => ints[key] = value;
	public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
	public static void Save() => File.WriteAllLines("PlayerPrefs.txt", ints.Select(p => p.Key + "=" + p.Value));
}

public static class Random
{
	static readonly System.Random random = new System.Random();
	public static int Range(int min, int max) => random.Next(min, max);
}

public class WaitForSeconds
{
	internal readonly float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, IPhonePlayer }

public static class Application
{
	public static RuntimePlatform platform = OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
		: OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
	public static int loadedLevel { get; internal set; }
	internal static int pending = -1;
	public static void LoadLevel(int level) => pending = level;
	public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
}

// The frame loop that Unity's player runs; the host drives it one frame at a time and builds each level.
public static class Engine
{
	public static readonly List<GameObject> objects = new List<GameObject>();
	public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
	internal static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
	public static bool mouseHeld;
	public static Action<int> buildLevel;
	internal static double time;
	internal static readonly List<Object> removals = new List<Object>();
	internal static readonly List<Invoke> invokes = new List<Invoke>();
	static readonly List<Routine> routines = new List<Routine>();
	static int frame;
	static bool wasHeld;
	static GameObject pressed;

	internal class Invoke { public MonoBehaviour owner; public string method; public double next; public float rate; }
	internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public double due; public int frame; }

	// A fresh start: every object goes, kept or not, with what runs on them.
	public static void Reset()
	{
		objects.ToList().ForEach(Remove);
		routines.Clear();
		invokes.Clear();
		removals.Clear();
		Tweener.running.Clear();
		PlayerPrefs.ints.Clear();
		keys.Clear();
		mouseHeld = wasHeld = false;
		Cursor.visible = true;
		Application.pending = -1;
	}

	public static void Frame(float seconds)
	{
		frame++;
		time += seconds;
		List<MonoBehaviour> live = Live<MonoBehaviour>().Where(b => b.enabled).ToList();
		foreach (MonoBehaviour b in live.Where(b => !b.started))
		{
			b.started = true;
			Call(b, "Start");
		}
		live.ForEach(b => Call(b, "Update"));
		Mouse();
		foreach (Routine r in routines.ToList())
		{
			if (r.owner.destroyed) routines.Remove(r);
			else if (frame > r.frame && time >= r.due - 1e-4) Resume(r);
		}
		foreach (Invoke v in invokes.ToList())
		{
			if (v.owner.destroyed) invokes.Remove(v);
			else if (time >= v.next - 1e-4 && invokes.Contains(v))
			{
				v.next += v.rate;
				Call(v.owner, v.method);
			}
		}
		Tweener.StepAll(seconds);
		keysBefore = new HashSet<KeyCode>(keys);
		removals.ToList().ForEach(Remove);
		removals.Clear();
		if (Application.pending >= 0)
		{
			Application.loadedLevel = Application.pending;
			Application.pending = -1;
			objects.Where(o => !Kept(o)).ToList().ForEach(Remove);
			buildLevel?.Invoke(Application.loadedLevel);
		}
	}

	// OnMouseDown on the frame the button goes down over a BoxCollider, then OnMouseDrag each frame while it is held, OnMouseUp on release.
	static void Mouse()
	{
		if (mouseHeld && !wasHeld)
		{
			Camera cam = Camera.main;
			Vector3 p = cam == null ? new Vector3() : cam.ScreenToWorldPoint(Input.mousePosition);
			pressed = objects.FirstOrDefault(o => o.activeInHierarchy && o.GetComponent<BoxCollider>() != null
				&& Math.Abs(p.x - o.transform.position.x) <= o.transform.localScale.x / 2
				&& Math.Abs(p.y - o.transform.position.y) <= o.transform.localScale.y / 2);
			pressed?.SendMessage("OnMouseDown");
		}
		else if (mouseHeld) pressed?.SendMessage("OnMouseDrag");
		else if (wasHeld) pressed?.SendMessage("OnMouseUp");
		wasHeld = mouseHeld;
	}

	internal static void Resume(Routine r)
	{
		routines.Remove(r);
		if (!r.steps.MoveNext()) return;
		r.frame = frame;
		r.due = time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
		routines.Add(r);
	}

	internal static void Call(Component c, string method, params object[] args)
	{
		MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		if (c.destroyed || m == null || m.GetParameters().Length != args.Length) return;
		object[] values = m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, values, null);
	}

	internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();

	static bool Kept(GameObject o) => o.kept || (o.transform.parent != null && Kept(o.transform.parent.gameObject));

	static void Remove(Object o)
	{
		o.destroyed = true;
		if (o is Component c)
		{
			c.gameObject.components.Remove(c);
			return;
		}
		GameObject g = (GameObject)o;
		objects.Remove(g);
		g.components.ForEach(k => k.destroyed = true);
		g.transform.children.ForEach(t => Remove(t.gameObject));
	}
}
