using System.Linq;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
	[Fact]
	public void Scratch()
	{
		using (Game game = new Game())
		{
			game.Load("Start");
			Assert.True(game.UntilScreen("AgreeButton"));
			game.Send("AgreeButton", "OnClick");
			game.Run(3);
			GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/ConfigPopup", CommonManager.GetInstance().popupRoot);
			game.Run(1);
			EscapeClick e = go.GetComponentInChildren<EscapeClick>();
			System.Console.WriteLine("esc " + (e != null) + " " + e.enableOnShowPopup + " " + (e.escapeCloseMessage != null));
			EngineHost.Back();
			game.Run(1);
			System.Console.WriteLine(game.Screen);
			System.Console.WriteLine(game.Log.ToString().Split('\n').Where(l => l.Contains("xception") || l.Contains("close")).Aggregate("", (a, b) => a + b + "\n"));
		}
	}
}
