/*
 * Checks that a fresh data folder shows the terms popup, that agreeing stores termsCheck as 1 in
 * PlayerPrefs, and that a second Game on the same folder reaches the title without the popup.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartShowsTheTermsAndRemembersTheirAcceptance()
	{
		string data = Game.NewDataFolder();
		using (Game game = new Game(data))
		{
			game.Load("Start");
			Assert.True(game.UntilScreen("TermsCheckPopup(Clone)/AgreeButton"), game.Screen);
			game.Send("AgreeButton", "OnClick");
			Assert.True(game.UntilScreen("NewsText"), game.Screen);
			Assert.Equal(1, PlayerPrefs.GetInt("termsCheck", 0));
		}
		using (Game again = new Game(data))
		{
			again.Load("Start");
			Assert.True(again.UntilScreen("scene: Title"));
			// Three more steps give a late popup time to appear before the check.
			again.Run(3);
			Assert.DoesNotContain("TermsCheckPopup", again.Screen);
		}
	}
}
