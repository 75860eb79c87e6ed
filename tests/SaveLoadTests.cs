using System.Linq;
using ScenarioEngine;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
	static ScenarioEngine.ScenarioEngine Engine()
	{
		Object[] engines = Object.FindObjectsOfType(typeof(ScenarioEngine.ScenarioEngine));
		return engines.Length == 0 ? null : (ScenarioEngine.ScenarioEngine)engines[0];
	}

	static string Page()
	{
		TextLayer text = LayerManager.GetCurrentTextLayer<TextLayer>();
		return text == null ? "" : string.Concat(text.characters.Select(c => c.chara));
	}

	static bool Waiting() { return Engine() != null && Engine().hasStarted && Engine().actor.isStopUntilTouch; }

	[Fact]
	public void Scratch()
	{
		using (Game game = new Game())
		{
			game.PlaceChapter1();
			game.Load("Start");
			Assert.True(game.UntilScreen("scene: Title"));
			game.Load("GameMain");
			Assert.True(game.Until(Waiting));
			game.Send("TouchPanel", "OnClick");
			Assert.True(game.Until(() => Object.FindObjectsOfType(typeof(Obnedor.OneColumnSelection)).Length == 2));
			((Component)Object.FindObjectsOfType(typeof(Obnedor.OneColumnSelection))[1]).gameObject.SendMessage("OnClick");
			Assert.True(game.Until(() => Page().Contains("森の小道を抜けて")));
			System.Console.WriteLine("page " + SaveData.autosave.page + " " + SaveData.autosave.script);
			game.Run(3);
			System.Console.WriteLine(game.Screen);
			game.Load("GameMain");
			game.Run(10);
			System.Console.WriteLine("after: " + Page() + " waiting " + Waiting() + " skip " + Engine().actor.isSkip);
			System.Console.WriteLine(game.Screen);
		}
	}
}
