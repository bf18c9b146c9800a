// The start: a console program that does the Unity host's part. It builds each scene's root objects
// (Scenes.cs), runs frames and feeds the player's input, one command a line on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
	/// <summary>
	/// Main runs commands until end of input or until QuitRequested is set. Application.Quit is
	/// called here only if QuitRequested is still false, for example when input simply ends.
	/// </summary>
	public static int Main(string[] args)
	{
		Launch(args);
		string line;
		while (!UnityHost.QuitRequested && null != (line = Console.ReadLine()))
		{
			Run(line);
		}
		if (!UnityHost.QuitRequested) Application.Quit();
		return 0;
	}

	// Reads the options and starts the first scene.
	public static void Launch(string[] args)
	{
		string scene = Scenes.Boot;
		int notification = -1;
		for (int i = 0; i < args.Length; i++)
		{
			// An option that needs a value is ignored if it comes last. A value that is not a
			// number makes int.Parse throw here, before any scene is built.
			if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else if (args[i] == "--seed" && i + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[++i]));
			else if (args[i] == "--edit") UnityHost.EditMode = true;
			else if (args[i] == "--developer") Scenes.Developer = true;
			else if (args[i] == "--notification" && i + 1 < args.Length) notification = int.Parse(args[++i]);
		}
		// The scene is started first, so it exists when OnAndroidAppLoaded runs.
		Start(scene);
		// The native side's call at launch, with the id of the notification the app was opened from.
		if (notification >= 0) TELROZONative.OnAndroidAppLoaded(notification);
	}

	public static void Start(string scene)
	{
		// Both builders are set before LoadFirstScene, so the first scene and its prefabs already
		// use them.
		UnityHost.SceneBuilder = Scenes.Build;
		UnityHost.PrefabBuilder = Scenes.BuildPrefab;
		UnityHost.LoadFirstScene(scene);
	}

	// Runs one command line; what it shows goes to standard output.
	public static void Run(string line)
	{
		// Words are split on spaces, and lines that start with "#" are skipped. rest is the text
		// after the command word: for "click Play Button" it is "Play Button".
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		string rest = line.Trim().Substring(w[0].Length).Trim();
		// Any failure, such as a missing argument or a bad number, is printed, and the next line
		// still runs.
		try
		{
			switch (w[0])
			{
				case "wait": UnityHost.RunSeconds(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
				case "frames": UnityHost.RunFrames(int.Parse(w[1])); break;
				case "show": Show(rest); break;
				// click, call, key and gui each advance one frame after acting. touch runs its own
				// frames.
				case "click": Click(rest); UnityHost.Frame(); break;
				case "call": Call(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); UnityHost.Frame(); break;
				case "key": UnityHost.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); UnityHost.Frame(); break;
				case "touch": Touch(w.Skip(1).ToArray()); break;
				case "gui": UnityHost.ClickGUI(rest); UnityHost.Frame(); break;
				case "prefs": foreach (var kv in UnityHost.Prefs()) Console.WriteLine(kv.Key + " = " + kv.Value); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine("Unknown command: " + w[0]); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("Command failed: " + line + ": " + e.Message);
		}
	}

	// NAME finds as GameObject.Find does; NAME#N is the n-th active object of that name.
	static GameObject Find(string name)
	{
		string[] nth = name.Split('#');
		// In NAME#N, N counts from 1 through the active objects, root by root in depth-first
		// order. For "Slot#2", the second active Slot is taken. An N past the end gives null and
		// throws.
		GameObject go = nth.Length == 1 ? GameObject.Find(name) : UnityHost.RootObjects().SelectMany(r => r.GetComponentsInChildren<Transform>())
			.Select(t => t.gameObject).Where(g => g.name == nth[0]).ElementAtOrDefault(int.Parse(nth[1]) - 1);
		if (null == go) throw new ArgumentException("no active object " + name);
		return go;
	}

	static void Click(string name)
	{
		IPointerClickHandler[] handlers = Find(name).GetComponents<IPointerClickHandler>();
		if (handlers.Length == 0) throw new ArgumentException(name + " has no Button and no click handler");
		foreach (IPointerClickHandler h in handlers) h.OnPointerClick(new PointerEventData(null));
	}

	static void Call(string name, string method, string arg)
	{
		foreach (MonoBehaviour c in Find(name).GetComponents<MonoBehaviour>())
		{
			// This takes the first method, component by component, with that name and with no
			// parameters or one parameter. Every word after the method name is joined into that
			// one argument. An enum argument is parsed by name, and anything else is converted in
			// the invariant culture.
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (null == arg ? 0 : 1));
			if (null == m) continue;
			object[] values = null;
			if (null != arg)
			{
				Type t = m.GetParameters()[0].ParameterType;
				values = new object[] { t.IsEnum ? Enum.Parse(t, arg) : Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture) };
			}
			// A static method is called with a null target.
			m.Invoke(m.IsStatic ? null : c, values);
			return;
		}
		throw new ArgumentException(name + " has no method " + method);
	}

	// The finger goes down on the first tile, enters each next one, and lifts.
	static void Touch(string[] cells)
	{
		// Each cell is "a,b", and its numbers go in that order to GetTileAt. "touch 0,0 1,0"
		// presses on 0,0 and enters 1,0, with a frame after each step, then lifts the finger. With
		// no cells, only the lift and a frame happen.
		for (int i = 0; i < cells.Length; i++)
		{
			string[] cr = cells[i].Split(',');
			TELROZOTile tile = TELROZOJewelsPanel.GetTileAt(int.Parse(cr[0]), int.Parse(cr[1]));
			if (null == tile) throw new ArgumentException("no tile at " + cells[i]);
			if (i == 0) UnityHost.SetFinger(true);
			UnityHost.SendMouse(tile.gameObject, i == 0 ? "OnMouseDown" : "OnMouseEnter");
			UnityHost.Frame();
		}
		UnityHost.SetFinger(false);
		UnityHost.Frame();
	}

	static void Show(string name)
	{
		Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
		if (name.Length > 0)
		{
			Show(Find(name).transform, 0);
			return;
		}
		foreach (GameObject root in UnityHost.RootObjects())
		{
			if (root.activeSelf) Show(root.transform, 0);
		}
		// GUI.shown is printed only when show is given no name.
		foreach (string drawn in GUI.shown) Console.WriteLine("gui " + drawn);
	}

	static void Show(Transform t, int depth)
	{
		List<string> parts = new List<string>();
		foreach (Component c in t.GetComponents<Component>())
		{
			if (c is Transform) continue;
			parts.Add(c.GetType().Name);
		}
		// Each level of depth indents the line two more spaces. The line lists the component types
		// other than Transform, for example "  Title [Text] text=\"Play\"". Only children with
		// activeSelf set are visited.
		string line = new string(' ', depth * 2) + t.name + " [" + string.Join(", ", parts) + "]";
		foreach (Component c in t.GetComponents<Component>())
		{
			PropertyInfo text = c.GetType().GetProperty("text", typeof(string));
			if (null != text && text.CanRead) line += " text=\"" + text.GetValue(c) + "\"";
			if (c is Image && null != ((Image)c).sprite) line += " sprite=" + ((Image)c).sprite.name;
			if (c is Slider) line += " value=" + ((Slider)c).value;
			if (c is Toggle) line += " on=" + ((Toggle)c).isOn;
			if (c is Animator && null != ((Animator)c).state) line += " state=" + ((Animator)c).state;
		}
		Console.WriteLine(line);
		foreach (Transform child in t)
		{
			if (child.gameObject.activeSelf) Show(child, depth + 1);
		}
	}
}
