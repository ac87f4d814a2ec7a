// The host's part: builds the scenes, starts the first one, then plays typed commands, one a line,
// printing after each the current panel of every panel manager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Reads commands from standard input and drives the host with them. An Answer carries a message
/// that is printed as it stands, while any other exception is printed by Error with its type name.
/// </summary>
public static class Program
{
	// A one-line answer to a mistyped command, a bad number or an unknown name.
	class Answer : Exception { public Answer(string message) : base(message) { } }

	/// <summary>
	/// Filled on first use, and searched only when no object has the asked name. It maps a simple
	/// type name to a Component type, and on a name clash the type from the earlier listed assembly
	/// is kept.
	/// </summary>
	static Dictionary<string, Type> types;
	/// <summary>
	/// Last position set by down or move. Up ends the touch here, so an up with no earlier down
	/// uses the default (0, 0).
	/// </summary>
	static Vector2 finger;

	public static void Main()
	{
		Scenes.Register();
		// A failed start is printed rather than thrown, so the command loop still runs.
		try { Host.Start(Scenes.First); }
		catch (Exception e) { Error(e); }
		PrintPanels();
		string line;
		// QuitRequested is checked before each read, so no line is consumed after a quit; end of
		// input also stops the loop.
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Blank and comment lines print nothing, not even the panel line.
			if (Ignored(line))
				continue;
			Run(line);
			PrintPanels();
		}
	}

	static bool Ignored(string line)
	{
		line = line.Trim();
		return line.Length == 0 || line[0] == '#';
	}

	public static void PrintPanels()
	{
		// Prints, for example, "> MenusPanelManager: TitlePanel | WinMessagePanelManager: -", with
		// "-" where a manager has no current panel.
		Console.WriteLine("> " + string.Join(" | ", ((UIPanelManager[])Object.FindObjectsOfType(typeof(UIPanelManager)))
			.Select(m => m.name + ": " + (m.CurrentPanel ? m.CurrentPanel.name : "-"))));
	}

	public static void Run(string line)
	{
		// Checked again because Run is public and can be called without Main's filter.
		if (Ignored(line))
			return;
		// Null separators split on any whitespace and drop empty pieces, so "tap   PlayButton"
		// gives two words.
		try { Do(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)); }
		catch (Answer a) { Console.WriteLine(a.Message); }
		catch (Exception e) { Error(e); }
	}

	static void Error(Exception e)
	{
		// Newlines are flattened so each error takes a single output line.
		Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message.Replace('\n', ' ').Replace("\r", ""));
	}

	static void Do(string[] w)
	{
		switch (w[0])
		{
			case "wait": Args(w, 1); Host.Wait(Number(w[1])); break;
			// tap gets its name through Objects rather than Args, so "tap ResetButton 2" taps the
			// second object of that name.
			case "tap": UI().Tap((IUIObject)Part(Objects(w, 1)[0], typeof(IUIObject))); Host.Frame(); break;
			case "slide": Args(w, 2); ((UISlider)Part(Named(w[1]), typeof(UISlider))).Value = Number(w[2]); Host.Frame(); break;
			case "scroll":
				Args(w, 2);
				UIScrollList list = (UIScrollList)Part(Named(w[1]), typeof(UIScrollList));
				float p = Number(w[2]);
				UIManager ui = UI();
				// Press and drag come before the position change and release comes after it, so
				// the list sees the change as part of a drag.
				ui.Press(list);
				ui.Drag(list);
				list.ScrollPosition = p;
				ui.Release(list);
				Host.Frame();
				break;
			case "key":
				Args(w, 1);
				KeyCode k;
				// TryParse also accepts digits such as "9999", which IsDefined then rejects. The
				// match ignores case, so "space" works.
				if (!Enum.TryParse(w[1], true, out k) || !Enum.IsDefined(typeof(KeyCode), k))
					throw new Answer("unknown key: " + w[1]);
				// Each change of key state gets its own frame, so the game sees the key held for
				// exactly one frame.
				Host.KeyDown(k); Host.Frame();
				Host.KeyUp(k); Host.Frame();
				break;
			case "down": case "move":
				Args(w, 2);
				finger = new Vector2(Number(w[1]), Number(w[2]));
				Host.Touch(0, finger, w[0] == "down" ? TouchPhase.Began : TouchPhase.Moved); Host.Frame();
				break;
			case "up": Args(w, 0); Host.Touch(0, finger, TouchPhase.Ended); Host.Frame(); break;
			case "hit":
				GameObject[] pair = Objects(w, 2);
				GameObject a = pair[0], b = pair[1];
				Host.Contact(a, b); Host.Frame();
				Host.EndContact(a, b); Host.Frame();
				break;
			case "load": Args(w, 1); Application.LoadLevel(w[1]); Host.Frame(); break;
			case "show": Console.WriteLine(w[1] + ": " + Value(Objects(w, 1)[0])); break;
			default: throw new Answer("unknown command: " + w[0]);
		}
	}

	static void Args(string[] w, int count)
	{
		// The count excludes the command word: "slide MusicSlider 0.5" has three words and a count
		// of 2.
		if (w.Length != count + 1)
			throw new Answer(w[0] + " takes " + count + (count == 1 ? " argument" : " arguments"));
	}

	static float Number(string s)
	{
		float f;
		// Invariant culture makes "0.5" parse in any locale, and NumberStyles.Float also accepts
		// exponents.
		if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			throw new Answer("bad number: " + s);
		return f;
	}

	static UIManager UI()
	{
		UIManager ui = UIManager.instance;
		if (!ui)
			throw new Answer("no UIManager");
		return ui;
	}

	/// <summary>The objects named after the command, each name optionally followed by N for the Nth of that name.</summary>
	static GameObject[] Objects(string[] w, int count)
	{
		List<GameObject> found = new List<GameObject>();
		for (int i = 1; i < w.Length; i++)
		{
			int nth;
			// A number after a name is taken as its index, so "hit Ball 2 Wall" resolves Ball
			// number 2 and Wall number 1. The count is checked only after every name has been
			// resolved.
			if (i + 1 < w.Length && int.TryParse(w[i + 1], out nth))
			{
				found.Add(Named(w[i], nth));
				i++;
			}
			else
				found.Add(Named(w[i]));
		}
		if (found.Count != count)
			throw new Answer(w[0] + " takes " + (count == 1 ? "a name" : count + " names") + ", each with an optional number");
		return found.ToArray();
	}

	/// <summary>The Nth active object of that name in the order the scene made them, else the Nth active
	/// object with a component of that type name.</summary>
	public static GameObject Named(string name, int nth = 1)
	{
		// Searches Transforms because every GameObject has one. nth counts from 1, and an nth past
		// the end or below 1 gives null, which falls through to the type search.
		GameObject go = Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ElementAtOrDefault(nth - 1);
		if (go)
			return go;
		if (types == null)
		{
			types = new Dictionary<string, Type>();
			foreach (string assembly in new string[] { "Game", "Stubs", "UnityEngine" })
				foreach (Type t in Assembly.Load(assembly).GetTypes())
					if (typeof(Component).IsAssignableFrom(t) && !types.ContainsKey(t.Name))
						types[t.Name] = t;
		}
		Type type;
		// A name that matches neither an object nor a known type leaves c null.
		Component c = types.TryGetValue(name, out type) ? (Component)Object.FindObjectsOfType(type).ElementAtOrDefault(nth - 1) : null;
		if (!c)
			throw new Answer("no object or component named " + name + (nth > 1 ? " " + nth : ""));
		return c.gameObject;
	}

	static Component Part(GameObject go, Type type)
	{
		Component c = go.GetComponent(type);
		if (!c)
			throw new Answer(go.name + " has no " + type.Name);
		return c;
	}

	static string Value(GameObject go)
	{
		// The first matching component wins, in this order. A slider at 0.5 prints as "0.50", and
		// an object with none of these components prints its world position.
		SpriteText text = go.GetComponent<SpriteText>();
		if (text)
			return text.Text;
		UIButton button = go.GetComponent<UIButton>();
		if (button)
			return button.Text;
		UISlider slider = go.GetComponent<UISlider>();
		if (slider)
			return slider.Value.ToString("F2", CultureInfo.InvariantCulture);
		UIScrollList list = go.GetComponent<UIScrollList>();
		if (list)
			return list.ScrollPosition.ToString("F2", CultureInfo.InvariantCulture);
		return go.transform.position.ToString();
	}
}
