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

	/// <summary>A registered player with chapter 1 on the device, at the title.</summary>
	public static Game Registered(string data = null)
	{
		Game game = new Game(data);
		game.PlaceChapter1();
		PlayerPrefs.SetInt("termsCheck", 1);
		game.Load("Start");
		Xunit.Assert.True(game.Until(() => game.Log.ToString().Contains("Response[account_check]")), game.Log.ToString());
		return game;
	}

	/// <summary>The story's current page, its glyphs joined.</summary>
	public static string Page()
	{
		ScenarioEngine.TextLayer text = ScenarioEngine.LayerManager.GetCurrentTextLayer<ScenarioEngine.TextLayer>();
		return text == null ? "" : string.Concat(System.Linq.Enumerable.Select(text.characters, c => c.chara));
	}

	public static ScenarioEngine.ScenarioEngine Engine()
	{
		UnityEngine.Object[] engines = UnityEngine.Object.FindObjectsOfType(typeof(ScenarioEngine.ScenarioEngine));
		return engines.Length == 0 ? null : (ScenarioEngine.ScenarioEngine)engines[0];
	}

	public static string NewDataFolder() { return Path.Combine(Path.GetTempPath(), "obnedor-test-" + Guid.NewGuid().ToString("N")); }

	/// <summary>Puts chapter 1's bundles on the device, where a finished download leaves them.</summary>
	public void PlaceChapter1()
	{
		using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
		{
			string root = Server.BaseUrl + "/res/1.0.0.a/";
			var chapters = System.Text.Json.JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, int>>(
				http.GetStringAsync(root + "ResourcesInChapter.txt").Result);
			foreach (string name in chapters.Keys)
			{
				string file = Path.Combine(Data, "persistent", name);
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllBytes(file, http.GetByteArrayAsync(root + (name.StartsWith("Image/") ? "base/" : "") + name).Result);
			}
		}
	}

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
