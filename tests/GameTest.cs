// Base of the tests: each test starts the game as the player does, in a fresh engine and save folder,
// and reads what the game printed.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly string data = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYER_DATA", data);
		Console.SetOut(output);
		UnityHost.Reset();
		Inventory.LoadInventory(true);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		UnityHost.Reset();
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}

	protected void Start(string scene, params string[] commands)
	{
		Program.Start(scene);
		Run(commands);
	}

	protected void Run(params string[] commands)
	{
		foreach (string c in commands) Program.Run(c);
	}

	protected string Printed => output.ToString();
}
