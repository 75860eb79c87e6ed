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
			EngineHost.Frame();
			System.Console.WriteLine("key " + Input.GetKeyDown(KeyCode.Escape) + " active " + CommonManager.GetInstance().popupRoot.GetComponent<Obnedor.PopupRoot>().isPopupActive() + " opt " + Obnedor.OptionPopup.isShowOption());
			go.GetComponent<Obnedor.UIWindow>().onCloseFinish += (g) => System.Console.WriteLine("closed!");
			go.GetComponent<Obnedor.UIWindow>().onPrepareClose += (g) => System.Console.WriteLine("closing!");
			typeof(EscapeClick).GetMethod("Escape", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(e, null);
			game.Run(1);
			System.Console.WriteLine(game.Screen);
			System.Console.WriteLine(game.Log.ToString().Split('\n').Where(l => true).Aggregate("", (a, b) => a + b + "\n"));
		}
	}
}
