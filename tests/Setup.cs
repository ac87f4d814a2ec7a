using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Shared test helpers: a new start of the game, scenes built in code, captured output.</summary>
static class World
{
	static readonly string prefs = Path.Combine(Path.GetTempPath(), "unity-tests-" + Environment.ProcessId + ".txt");

	/// <summary>A new start with no saved prefs and fixed random numbers.</summary>
	public static void New()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
		Host.Reset();
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.seed = 1;
	}

	/// <summary>Builds the objects as a scene, so public fields are set before Awake, and loads it.</summary>
	public static void Scene(Action build)
	{
		Host.RegisterScene("Test", build);
		Host.Start("Test");
	}

	/// <summary>What the game logs (to standard output) while run runs.</summary>
	public static string Output(Action run)
	{
		TextWriter old = Console.Out;
		StringWriter captured = new StringWriter();
		Console.SetOut(captured);
		try { run(); }
		finally { Console.SetOut(old); }
		return captured.ToString();
	}

	public static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
