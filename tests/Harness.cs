// Runs the game as the player does: a data folder of its own, the game server stand-in on a free port (one for all
// tests, as the game keeps its base URL for the whole process), the engine's frames at a faster pace.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	public static readonly GameServer.Server Server = GameServer.Server.Start(0);
	public readonly string Data;
	public readonly StringWriter Log = new StringWriter();
	readonly bool ownsData;

	public Game(string data = null)
	{
		ownsData = data == null;
		Data = data ?? NewDataFolder();
		EngineHost.Output = Log;
		EngineHost.Speed = 20;
		EngineHost.QuitRequested = false;
		EngineHost.Init(Data);
		Obnedor.UniLib.UniLibSettings.GetInstance().ProductionURL = Server.BaseUrl;
	}

	public static string NewDataFolder() { return Path.Combine(Path.GetTempPath(), "obnedor-test-" + Guid.NewGuid().ToString("N")); }

	public string Screen { get { return EngineHost.DescribeScreen(); } }

	public void Load(string scene) { EngineHost.LoadScene(scene); }

	public void Run(float seconds) { EngineHost.Run(seconds); }

	public bool Until(Func<bool> condition, float seconds = 60) { return EngineHost.RunUntil(condition, seconds); }

	public bool UntilScreen(string text, float seconds = 60) { return Until(() => Screen.Contains(text), seconds); }

	public void Send(string obj, string method, string arg = null) { EngineHost.Send(obj, method, arg); EngineHost.Frame(); }

	public void Dispose()
	{
		EngineHost.Init(Data);
		if (ownsData) try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
