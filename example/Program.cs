using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part for one run of the game. It loads a scene, reads the player's
/// actions from standard input (a line each), runs simulated frames after each and prints what
/// changed.
/// </summary>
public static class Program
{
	static readonly string[] Held = { "Home", "OP", "Stage02", "Stage03", "Stage04", "Stage05", "Stage06", "Stage07", "ED" };

	public static int Main(string[] args)
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		string scene = args.Length > 0 ? args[0] : "Home";
		if (scene == "JsonCheck")
		{
			return Builders.JsonCheckRun();
		}
		if (!Held.Contains(scene))
		{
			Console.Error.WriteLine("unknown scene: {0} (one of {1}, JsonCheck)", scene, string.Join(", ", Held));
			return 2;
		}
		Run(scene, Console.In);
		return 0;
	}

	public static void Run(string scene, TextReader input)
	{
		Builders.RegisterAll();
		if (scene != "Home")
		{
			// A built game always starts at its title: its first visit runs unseen, then the named
			// scene loads as a scene change does.
			TextWriter output = Console.Out, error = Console.Error;
			Console.SetOut(TextWriter.Null);
			Console.SetError(TextWriter.Null);
			Engine.Boot("Home");
			Engine.RunUntilIdle();
			Console.SetOut(output);
			Console.SetError(error);
		}
		Engine.SceneLoaded += name =>
		{
			bool held = Held.Contains(name);
			Console.WriteLine(held ? "scene: " + name : "scene: " + name + " (not held by this project; waiting for the next action)");
		};
		Engine.Boot(scene);
		Engine.RunUntilIdle();
		Status.Print();
		string line;
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			Tap(line);
			Engine.RunUntilIdle();
			Status.Print();
		}
	}

	/// <summary>
	/// An empty line taps the text window; otherwise `object method [argument]` is sent as a
	/// message, unless input is locked (the text window still takes its tap).
	/// </summary>
	static void Tap(string line)
	{
		if (line.Length == 0)
		{
			GameObject window = Status.TextWindow();
			if (window != null) window.SendMessage("OnClick");
			return;
		}
		string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		GameObject target = GameObject.Find(parts[0]);
		if (target == null)
		{
			Console.WriteLine("no such object: " + parts[0]);
			return;
		}
		if (parts.Length < 2)
		{
			Console.WriteLine("usage: <object> <method> [argument]");
			return;
		}
		if (Status.IsLocked(target))
		{
			Console.WriteLine("locked: the tap does nothing");
			return;
		}
		object arg = null;
		if (parts.Length > 2)
		{
			int n;
			arg = int.TryParse(parts[2], out n) ? (object)n : parts[2];
		}
		target.SendMessage(parts[1], arg);
	}
}
