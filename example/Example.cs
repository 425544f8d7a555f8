// The engine's part on the stand-in in stubs/: builds each level and feeds the game commands, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Example
{
	/// <summary>
	/// One frame is a thirtieth of a second, matching the factor of 30 that "wait" uses, so "wait
	/// 0.5" runs Math.Round(0.5 * 30) = 15 frames of this length.
	/// </summary>
	const float FrameTime = 1f / 30;

	public static void Main()
	{
		NewGame();
		// Runs each line of standard input as one command until input ends; Run reports a failing
		// line and goes on with the next.
		for (string line; (line = Console.ReadLine()) != null;) Run(line);
	}

	public static void NewGame()
	{
		// Reset comes first so that objects, routines, tweens and saved ints left by an earlier
		// game are gone before the new one is set up.
		Engine.Reset();
		// Made before any level, so its Awake marks it kept and it survives each level change that
		// Frame performs, while Build's objects are swapped out.
		new GameObject("GameManager").AddComponent<GameManager>();
		Engine.buildLevel = Build;
		// LoadLevel only records the level; this frame then removes unkept objects and calls
		// buildLevel, which is why Build must already be set.
		Application.LoadLevel(0);
		Engine.Frame(FrameTime);
	}

	public static void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			try
			{
				// Runs of spaces are dropped, so a blank line gives an empty array, w[0] throws
				// and the catch reports the line as skipped.
				Do(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				Console.WriteLine("skipped '" + line + "': " + e.Message);
			}
		}
	}

	/// <summary>
	/// Runs one command, then advances the engine frames times: once by default, the converted
	/// count for "wait", not at all for "show"; a "level" command therefore takes effect at the end
	/// of its own frame.
	/// </summary>
	static void Do(string[] w)
	{
		int frames = 1;
		switch (w[0])
		{
			case "level": Application.LoadLevel(int.Parse(w[1])); break;
			// Seconds become frames at 30 a second, rounded: "wait 4.6" gives 138 frames and "wait
			// 0.1" gives 3.
			case "wait": frames = (int)Math.Round(Number(w[1]) * 30); break;
			case "key": Engine.keys.Add(Enum.Parse<KeyCode>(w[1])); break;
			// Falls through so that the press and the pointer position are both set before the
			// frame, and the press is tested at the new point.
			case "down": Engine.mouseHeld = true; goto case "move";
			case "move": Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0); break;
			case "up": Engine.mouseHeld = false; break;
			// Only an active object is found; the words after the method name go as strings, and
			// the engine converts them to the receiving method's parameter types.
			case "send": (GameObject.Find(w[1]) ?? throw new ArgumentException("no active object " + w[1])).SendMessage(w[2], w.Skip(3).ToArray()); break;
			case "set":
				// The first component, active or not, with a public field of that name gets the
				// text converted to the field's type, so "set Floor enabled False" reaches the
				// MeshRenderer's inherited enabled field; when no component has the field, First
				// throws and the line is skipped.
				Component c = Named(w[1]).GetComponents<Component>().First(k => k.GetType().GetField(w[2]) != null);
				FieldInfo f = c.GetType().GetField(w[2]);
				f.SetValue(c, Convert.ChangeType(w[3], f.FieldType, CultureInfo.InvariantCulture));
				break;
			// "show" only prints, so frames is set to 0 and the game does not move on.
			case "show": Console.WriteLine(Show(Named(w[1]))); frames = 0; break;
			default: throw new ArgumentException("no such command");
		}
		for (int i = 0; i < frames; i++) Engine.Frame(FrameTime);
		// Keys are cleared after the frames, but each Frame has already copied them into
		// keysBefore, so a "key" line right after another counts as the key held, not pressed
		// again.
		Engine.keys.Clear();
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>
	/// Unlike GameObject.Find, this matches inactive objects too; the first object with the name
	/// wins.
	/// </summary>
	static GameObject Named(string name) => Engine.objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object " + name);

	static string Show(GameObject o)
	{
		Transform t = o.transform;
		// Invariant formatting keeps a point as the decimal separator whatever the current
		// culture.
		string s = FormattableString.Invariant($"{o.name} at {t.position} scale {t.localScale} z {t.eulerAngles.z:F2} active {o.activeSelf}");
		// Each component except Transform adds its type name and the name and value of every
		// public instance field.
		return s + string.Concat(o.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => "; " + c.GetType().Name
			+ string.Concat(c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => " " + f.Name + " " + f.GetValue(c)))));
	}

	static GameObject Make(string name, float x, float y, params Type[] components)
	{
		GameObject o = new GameObject(name);
		o.transform.position = new Vector3(x, y, 0);
		// Each component's Awake runs as it is added, so the order given is the order of Awake
		// calls.
		foreach (Type type in components) o.AddComponent(type);
		return o;
	}

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject o = Make(name, 0, 0, components);
		o.transform.parent = parent.transform;
		// Setting parent keeps the world position, which is (0, 0) from Make, so the child is then
		// moved onto its parent, leaving it no offset from it.
		o.transform.position = parent.transform.position;
		return o;
	}

	// Each level holds the objects that its scripts find or are handed, with blank art.
	static void Build(int level)
	{
		switch (level)
		{
			case 0:
				Make("MainMenu", 0, 0, typeof(MainMenu));
				Make("s_bg", 0, 0, typeof(AudioSource), typeof(BgSoundScript));
				Make("s_bg2", 0, 0, typeof(AudioSource));
				Make("IAPManager", 0, 0, typeof(IAPManager));
				break;
			case 1:
				Make("SceneOne", 0, 0, typeof(SceneOne));
				// Screen points map through this camera's x and y only: "down 340 560" gives ((340
				// - 640) / 100, (560 - 360) / 100) = (-3, 2), where piece lies.
				Make("Main Camera", 0, 0, typeof(Camera)).transform.position = new Vector3(0, 0, -10);
				Make("piece", -3, 2, typeof(BoxCollider), typeof(Drag));
				foreach (string ind in new[] { "ind1", "ind2", "ind3" }) Make(ind, 0, 3, typeof(tk2dSprite));
				// A 2 by 1 object centred at (2, -1.5), so its renderer bounds run from (1, -2) to
				// (3, -1).
				Make("bBottom", 2, -1.5f, typeof(MeshRenderer)).transform.localScale = new Vector3(2, 1, 1);
				break;
			case 2:
				Make("SceneTwo", 0, 0, typeof(SceneTwo));
				// Set after the component's Awake but before its Start, which runs only in the
				// next frame.
				Make("Rotstion", 0, 0, typeof(Rotstion)).GetComponent<Rotstion>().rotationvalue = 15;
				break;
			case 3: Make("SceneThree", 0, 0, typeof(SceneThree)); break;
			case 4: Make("SceneFour", 0, 0, typeof(SceneFour)); break;
			case 5:
				// Two balloon templates at y -20 with no components of their own; the children
				// added below keep the order top, body, face, which is their index order.
				GameObject face = Make("balloon_face", 0, -20), plain = Make("balloon", 3, -20);
				foreach (string part in new[] { "top", "body", "face" }) Child(face, part, typeof(tk2dSprite));
				foreach (string part in new[] { "top", "body" }) Child(plain, part, typeof(tk2dSprite));
				// The scene script gets both templates directly in its Balloons field.
				Make("SceneFive", 0, 0, typeof(SceneFive)).GetComponent<SceneFive>().Balloons = new[] { face, plain };
				Make("D_intro", 0, 10);
				GameObject final = Make("D_final", 0, -10);
				// Five children, D_final_1 to D_final_5, at indexes 0 to 4 in that order.
				for (int i = 1; i <= 5; i++) Child(final, "D_final_" + i);
				Make("Paused_Menu", -6, 0);
				Make("score", 3, 4, typeof(tk2dTextMesh));
				Make("time", -3, 4, typeof(tk2dTextMesh));
				Make("parent", 0, 0);
				break;
			case 6:
				Make("LastScene", 0, 0, typeof(LastScene));
				Make("FinalScene", 0, 0, typeof(FinalScene));
				Make("RateUSDailouge", 0, 10, typeof(RateUSDailouge));
				Make("DepthMask", 0, -10);
				break;
			case 7:
				selection123 s = Make("selection123", 0, 0, typeof(selection123)).GetComponent<selection123>();
				s.city = Make("city", 0, 0);
				s.ground = Make("ground", 0, 0);
				Make("Floor", 0, 0, typeof(MeshRenderer));
				s.cam1 = Make("cam1", 0, 0);
				Child(s.cam1, "Camera1", typeof(Camera));
				s.cam2 = Make("cam2", 0, 0);
				// Inactive from the start, so GameObject.Find and the frame loop skip it and
				// anything placed under it until it is activated.
				s.cam2.SetActive(false);
				break;
		}
	}
}
