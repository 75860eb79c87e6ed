using System.IO;
using System.Linq;
using Obnedor;
using UnityEngine;
using Xunit;
using static Game;

public class DebugTests
{
	/// <summary>
	/// Fetched on every access rather than stored, so it reflects whatever the engine holds after
	/// the latest Game has re-initialised it.
	/// </summary>
	static DataManager Data { get { return DataManager.GetDataManager(); } }

	/// <summary>A new player who accepted the terms and was registered by the title, then on the given debug screen.</summary>
	static Game Registered(string scene, string data = null)
	{
		// With data null the Game makes a temporary folder and deletes it on Dispose; a folder
		// passed in is left in place so a later Game can reopen it.
		Game game = new Game(data);
		game.Load("Start");
		// UntilScreen runs up to 60 seconds of engine time; the screen dump becomes the failure
		// message.
		Assert.True(game.UntilScreen("TermsCheckPopup(Clone)/AgreeButton"), game.Screen);
		game.Send("AgreeButton", "OnClick");
		// Registration counts as done only when the save holds a nonzero UserID and the
		// account_check reply is in the log; checking one alone could load the debug scene
		// mid-registration.
		Assert.True(game.Until(() => Data.systemSaveData.UserID != 0 && game.Log.ToString().Contains("Response[account_check]")));
		game.Load(scene);
		// A second of frames lets the loaded scene start before the first tap.
		game.Run(1);
		return game;
	}

	/// <summary>
	/// Text reaches an input through its "Insert" message, and Send then runs one frame, so the
	/// value is in place before the next tap.
	/// </summary>
	static void Type(Game game, string input, string text) { game.Send(input, "Insert", text); }

	[Fact]
	public void InfoScreenShowsIdsAndFlagsAndItsTogglesFlipThem()
	{
		using (Game game = Registered("DebugMode"))
		{
			// The screen dump writes line breaks as a backslash and an n, hence the escaped form
			// in the expected text.
			Assert.Contains("member id:" + Data.systemSaveData.UserID + "\\nUUID:" + MobaFramework.GetUUID(), game.Screen);
			Assert.Contains("Base url: " + Game.Server.BaseUrl, game.Screen);
			Assert.Contains("termsCheck：1", game.Screen);
			game.Send("TermsFlgButton", "OnClick");
			game.Send("UnlinkFlgButton", "OnClick");
			// Each toggle flips its flag once: termsCheck goes from 1 to 0, and IsNmpIDUnlink
			// becomes true and shows on the screen.
			Assert.Equal(0, PlayerPrefs.GetInt("termsCheck", 0));
			Assert.True(Data.systemSaveData.IsNmpIDUnlink);
			Assert.Contains("IsNmpIDUnlink：True", game.Screen);
		}
	}

	[Fact]
	public void APickedScenarioFilePlays()
	{
		using (Game game = Registered("DebugMode"))
		{
			// The chapter pick "cp1" and the scenario pick "103" combine into the autosave file
			// name "/cp1/cp1-103.txt".
			game.Send("ChapterPopupList", "Select", "cp1");
			game.Send("ChapterSetButton", "OnClick");
			game.Send("ScenarioPopupList", "Select", "103");
			game.Send("ChapterJumpButton", "OnClick");
			Assert.Equal("/cp1/cp1-103.txt", Data.autoSaveData.Filename);
			// Waiting on the page text shows that the picked file actually plays, not just that
			// the autosave changed.
			Assert.True(game.Until(() => Page().Contains("街の門")), game.Screen);
		}
	}

	[Fact]
	public void CrystalsSetOnTheServerShowInTheTopMenu()
	{
		using (Game game = Registered("DebugMode"))
		{
			Type(game, "CrystalNum", "500");
			game.Send("StatusSubmitButton", "OnClick");
			// The submit goes to the server; the confirmation text appears once its reply has been
			// applied to the local limiter items.
			Assert.True(game.UntilScreen("サーバーのデータを更新しました"));
			Assert.Equal(500, Data.limiterItems.FreeCrystalNum);
			game.Send("ToTopMenuButton", "OnClick");
			Assert.True(game.UntilScreen("TopMenu/Counter/crystal: label \"500\""), game.Screen);
			game.Load("CrystalRoom");
			// CrystalRoom draws the count with digit sprites, so 500 shows its leading digit as
			// num_5.
			Assert.True(game.UntilScreen("CrystalNum/UISprite: sprite num_5"), game.Screen);
		}
	}

	[Fact]
	public void TheServerRefusesTheFreePassAndStockWings()
	{
		using (Game game = Registered("DebugMode"))
		{
			game.Send("FreepathButton", "OnClick");
			Type(game, "StockWingNum", "3");
			game.Send("StatusSubmitButton", "OnClick");
			Assert.True(game.UntilScreen("サーバーのデータを更新しました"));
			// The server answers this submit with code 4190. Neither the free pass nor the 3 stock
			// wings take hold, and the screen's field reads 0 again.
			Assert.Contains("\"response\":\"4190\"", game.Log.ToString());
			Assert.False(Data.limiterItems.FreeWing);
			Assert.Equal(0, Data.limiterItems.StockWingNum);
			Assert.Contains("DebugMode/StockWingNum: label \"0\"", game.Screen);
		}
	}

	[Fact]
	public void TestHelpersUseAWingShowPopupsAndForceADownload()
	{
		using (Game game = Registered("DebugMode"))
		{
			// The count is read first because registration sets it; the pocket wing should lower
			// it by exactly one.
			int wings = Data.limiterItems.WingNum;
			game.Send("UsePocketWingButton", "OnClick");
			game.Run(0.5f);
			Assert.Contains("Pocket Fether : " + (wings - 1), game.Screen);
			game.Send("IndicatorButton", "OnClick");
			Assert.Contains("Indicator/IndicatorLoop(Clone)", game.Screen);
			game.Send("Popup2Button", "OnClick");
			Assert.True(game.UntilScreen("ポップアップ表示テスト"));
			Assert.Contains("いいえ", game.Screen);
			// LeftButton answers the test popup; the forced download then takes the game to the
			// DataDL scene.
			game.Send("LeftButton", "OnClick");
			game.Send("ForceDataDLButton", "OnClick");
			Assert.True(game.UntilScreen("scene: DataDL"));
		}
	}

	/// <summary>Taps the top menu's start once the menu takes taps (its start-up checks end by reading the episode flowcharts).</summary>
	static void StartStory(Game game, int menuVisit)
	{
		// Split gives one piece more than the number of times the flowchart name appears. For
		// visit 1 the test waits for one mention (2 pieces > 1); for visit 2 it waits for a second
		// mention, since the first is already in the log.
		Assert.True(game.Until(() => game.Log.ToString().Split("chapterEV_flow2").Length > menuVisit));
		game.Run(1);
		game.Send("GameStart", "OnClick");
	}

	[Fact]
	public void WipingTheDownloadedDataMakesTheNextStoryDownloadAgain()
	{
		using (Game game = Registered("TopMenu"))
		{
			StartStory(game, 1);
			Assert.True(game.UntilScreen("scene: GameMain"), game.Screen);
			Assert.True(BackDL.hasChapter(1));
			game.Load("DebugMode");
			game.Run(1);
			game.Send("DeleteUserDataButton", "OnClick");
			// Wiping the downloaded files turns hasChapter(1) false at once, so the next story
			// start must pass through DataDL.
			Assert.False(BackDL.hasChapter(1));
			game.Send("ToTopMenuButton", "OnClick");
			StartStory(game, 2);
			Assert.True(game.UntilScreen("scene: DataDL"), game.Screen);
		}
	}

	[Fact]
	public void WipingTheUserQuitsWithANewDeviceIdAndNoSave()
	{
		using (Game game = Registered("DebugMode"))
		{
			// Captured before the wipe so the test can check that a different device id is issued
			// afterwards.
			string uuid = MobaFramework.GetUUID();
			game.Send("DeleteUserButton", "OnClick");
			Assert.True(EngineHost.QuitRequested);
			Assert.NotEqual(uuid, MobaFramework.GetUUID());
			// The save file under the data folder's persistent directory is gone along with the
			// user.
			Assert.False(File.Exists(Path.Combine(game.Data, "persistent", "oz_savedata.dat")));
		}
	}

	[Fact]
	public void AMailIdRegisteredHereMovesThePlayerToAnotherDevice()
	{
		// Declared outside both blocks so the second device can compare its own id with the first
		// player's.
		int member;
		using (Game game = Registered("DebugMode"))
		{
			member = Data.systemSaveData.UserID;
			game.Send("MailIDRegistOpenButton", "OnClick");
			Assert.True(game.UntilScreen("MailIDRegistPopup(Clone)"));
			// The mail id is built from the member id, so every run registers an address not used
			// before.
			Type(game, "RegistMailInput", "debug" + member + "@example.com");
			Type(game, "RegistPassInput", "secret1");
			Type(game, "RegistPassReInput", "secret1");
			game.Send("MailIDRegistSendButton", "OnClick");
			Assert.True(game.UntilScreen("登録内容の確認"));
			game.Send("LeftButton", "OnClick");
			Assert.True(game.UntilScreen("メールを送信しました"), game.Screen);
		}
		// A second Registered gets a new data folder and so acts as a new device with its own
		// UserID.
		using (Game other = Registered("DebugMode"))
		{
			Assert.NotEqual(member, Data.systemSaveData.UserID);
			other.Send("MailIDHandoverOpenButton", "OnClick");
			Assert.True(other.UntilScreen("MailIDHandoverPopup(Clone)"));
			Type(other, "HandoverMailInput", "debug" + member + "@example.com");
			Type(other, "HandoverPassInput", "secret1");
			other.Send("MailIDHandoverStartButton", "OnClick");
			Assert.True(other.UntilScreen("データの引き継ぎが\\n完了しました。"), other.Screen);
			other.Send("LeftButton", "OnClick");
			// After the handover is confirmed, the save's UserID becomes the first player's.
			Assert.True(other.Until(() => Data.systemSaveData.UserID == member), other.Screen);
		}
	}

	[Fact]
	public void ActionReportCountsAreSetOnTheServerAndItsSwitchesSaved()
	{
		using (Game game = Registered("DebugModeKusanone"))
		{
			Type(game, "KusanoneCountText", "1000");
			game.Send("KusanoneSubmitButton", "OnClick");
			Assert.True(game.UntilScreen("サーバーのデータを更新しました"));
			Assert.Equal(1000, Data.systemSaveData.KusanoneCount);
			Assert.NotEqual(0, Data.systemSaveData.KusanoneRank);
			game.Send("LeftButton", "OnClick");
			// The saved switch is kept, but the daily limit's bypass always reads off.
			game.Send("KusanoneLimitButton", "OnClick");
			Assert.Contains("LimitText: label \"未解除\"", game.Screen);
			game.Send("KusanonePopupClearButton", "OnClick");
			Assert.True(game.UntilScreen("ポップアップ表示状態をクリアしました"));
			// Clearing the popup state sets isShowPresentPopup back to true.
			Assert.True(Data.systemSaveData.isShowPresentPopup);
		}
	}

	[Fact]
	public void FlagsSetOnTheFlowchartFlagScreenShowInTheFlowchart()
	{
		using (Game game = Registered("DebugModeFlowJump"))
		{
			Type(game, "SetFlagName", "pass_cp1-102");
			game.Send("SetFlagButton", "OnClick");
			game.Load("ChapterJump");
			// The chapter buttons take taps once they have slid in.
			Assert.True(game.Until(() => GameObject.Find("MoveRoot") != null && GameObject.Find("MoveRoot").transform.localPosition.x == 0));
			game.Run(0.5f);
			game.Send("Chapter1", "OnClick");
			// Only the point whose flag was set shows its title; unread points keep the ？？？
			// placeholder.
			Assert.True(game.UntilScreen("Title: label \"黄色い道\""), game.Screen);
			Assert.Contains("Title: label \"？？？\"", game.Screen);
			game.Load("DebugModeFlowJump");
			game.Run(1);
			Type(game, "ClearFlagName", "pass_cp1-102");
			game.Send("ClearFlagButton", "OnClick");
			// Clearing removes the key entirely rather than storing another value.
			Assert.False(Data.gameRootData.Flags.ContainsKey("pass_cp1-102"));
		}
	}

	[Fact]
	public void FlowchartFlagScreenSetsTopChapterClearEpisodeFlagAndSaveDataVersion()
	{
		// A folder passed in survives the first Game's Dispose, so the second Game restarts on the
		// same save; the test deletes it itself at the end.
		string data = Game.NewDataFolder();
		using (Game game = Registered("DebugModeFlowJump", data))
		{
			Type(game, "ChangeChapter", "3");
			Type(game, "ChangeParagraph", "2");
			game.Send("ChangeChapterButton", "OnClick");
			// The typed chapter 3 and paragraph 2 show as TopChapter:3-2.
			Assert.True(game.UntilScreen("TopChapter:3-2"), game.Screen);
			game.Send("LeftButton", "OnClick");
			game.Send("ChangeClearButton", "OnClick");
			Assert.Contains("クリア状況:クリア済み", game.Screen);
			game.Send("EPFlgButton", "OnClick");
			Assert.True(game.UntilScreen("開放済"));
			Assert.True(Data.limiterItems.OpenAllEpisode);
			game.Send("SaveDataVerButton", "OnClick");
		}
		// The save now carries version 1, so the next start upgrades it again.
		using (Game again = new Game(data))
		{
			again.Load("Start");
			Assert.True(again.UntilScreen("scene: Title"));
			Assert.Contains("ConvertSaveDataVersions 1", again.Log.ToString());
		}
		Directory.Delete(data, true);
	}
}
