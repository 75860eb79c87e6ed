/*
 * Exercises saving, loading, menus and settings through the Game harness, mostly with an already
 * registered player. The helpers wrap the common waits: Waiting checks that the scenario engine
 * has started and stopped for a touch, and PageShows adds the page text to that check. SecondPage
 * plays the autosave to its second page, so the history holds one entry. Tap waits for a button,
 * clicks it and then lets half a second pass. TopMenu waits for the menu's private ready flag and
 * clears its first-visit popup. Slot and setting state lives in DataManager, so some tests start
 * two Games on one data folder to see what survives a restart.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Obnedor;
using ScenarioEngine;
using UnityEngine;
using Xunit;
using static Game;

public class SaveLoadTests
{
	/// <summary>
	/// Calls GetDataManager on every use instead of holding one instance.
	/// </summary>
	static DataManager Data { get { return DataManager.GetDataManager(); } }

	/// <summary>
	/// The null and hasStarted checks come first, so the actor is read only once an engine exists
	/// and has started.
	/// </summary>
	static bool Waiting() { return Engine() != null && Engine().hasStarted && Engine().actor.isStopUntilTouch; }

	/// <summary>Waits for a page that holds the text and stops for a touch.</summary>
	static void PageShows(Game game, string text)
	{
		// On failure, the message shows both the page text and the screen dump.
		Assert.True(game.Until(() => Waiting() && Page().Contains(text)), Page() + "\n" + game.Screen);
	}

	/// <summary>The story from the autosave, on its second page (the first is in the history).</summary>
	static void SecondPage(Game game)
	{
		game.Load("GameMain");
		PageShows(game, "まぶしい光");
		game.Send("TouchPanel", "OnClick");
		PageShows(game, "やあ、ようやく起きたね");
	}

	static void Tap(Game game, string button)
	{
		// Waits for the object first, because many buttons appear only after a scene or popup
		// loads; the half second after the click lets the response play before the next step.
		Assert.True(game.Until(() => GameObject.Find(button) != null), button + "\n" + game.Screen);
		game.Send(button, "OnClick");
		game.Run(0.5f);
	}

	static void TopMenu(Game game)
	{
		game.Load("TopMenu");
		// bButtonOK is private, so the wait reads it by reflection on the first TopMenuManager
		// found until it turns true.
		FieldInfo ready = typeof(TopMenuManager).GetField("bButtonOK", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.True(game.Until(() => (bool)ready.GetValue(Object.FindObjectsOfType(typeof(TopMenuManager)).FirstOrDefault())), game.Screen);
		// The first visit tells of the added episode.
		game.Send("PopupRoot/TwoButtonPopupLeft(Clone)/LeftButton", "OnClick");
	}

	/// <summary>Slot 1 opened as the crystal room does it, with free crystals the server's debug path gives.</summary>
	static void OpenSlot1(Game game)
	{
		// Waits on the debug_status marker in the log rather than on the coroutine, then opens
		// slot index 0 and queues the crystal use for slot 1.
		MFRequest request = MFRequest.AttachRequest(new GameObject("DebugStatus"));
		request.StartCoroutine(request.StartRequest("debug_status", "&crystal=5"));
		Assert.True(game.Until(() => game.Log.ToString().Contains("Response[debug_status]")));
		Data.limiterItems.OpenSaveSlot(0);
		Data.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_saveslot_1);
	}

	[Fact]
	public void ContinueResumesTheAutosaveAndNewGameStartsOverAfterAsking()
	{
		using (Game game = Registered())
		{
			SecondPage(game);
			TopMenu(game);
			// Continue resumes the autosave, so the second page shows again.
			Tap(game, "GameStart");
			PageShows(game, "やあ、ようやく起きたね");
			TopMenu(game);
			Tap(game, "NewGame");
			// With an autosave present, NewGame asks first; LeftButton confirms, and the story
			// restarts on its first page with an empty history and the autosave back at cp1-101.
			Assert.True(game.UntilScreen("オートセーブの"), game.Screen);
			game.Send("LeftButton", "OnClick");
			PageShows(game, "まぶしい光");
			Assert.Empty(Engine().history.items);
			Assert.Equal("cp1/cp1-101.txt", Data.autoSaveData.Filename);
		}
	}

	[Fact]
	public void TheTopMenuOpensLoadChapterSelectShopCrystalRoomAndTitle()
	{
		using (Game game = Registered())
		{
			TopMenu(game);
			// Before any slot is open, the load button shows its off sprite; OpenSlot1 then opens
			// slot 1 so that LoadButton leads to DataLoad.
			Assert.Contains("LoadOFFButton: sprite top_load_off", game.Screen);
			OpenSlot1(game);
			foreach (string scene in new[] { "DataLoad", "ChapterJump", "Shop", "CrystalRoom", "Title" })
			{
				TopMenu(game);
				// Three scenes are reached by a button of the same name; DataLoad uses LoadButton
				// and Title uses Return.
				game.Send(scene == "DataLoad" ? "LoadButton" : scene == "Title" ? "Return" : scene, "OnClick");
				Assert.True(game.Until(() => EngineHost.CurrentScene == scene), scene + "\n" + game.Screen);
			}
		}
	}

	[Fact]
	public void TheOptionRingOpensTheSettingsAndTheGuidePageClosesAndLeadsToTheTitle()
	{
		using (Game game = Registered())
		{
			TopMenu(game);
			// MoveRoot/Option opens the option ring that holds the config, guide and title
			// buttons.
			Tap(game, "MoveRoot/Option");
			Tap(game, "OptionConfigButton");
			Assert.True(game.UntilScreen("ConfigPopup(Clone)/SoundStateON"), game.Screen);
			game.Run(1);
			// EngineHost.Back acts as the device back key; here it closes the config popup.
			EngineHost.Back();
			Assert.True(game.Until(() => !game.Screen.Contains("ConfigPopup(Clone)")), game.Screen);
			Tap(game, "OptionUserGuideButton");
			// The guide button opens the user guide page under the harness server's address,
			// logged with the "[url] " prefix.
			Assert.Contains("[url] " + Game.Server.BaseUrl + "/userguide/top.php", game.Log.ToString());
			EngineHost.Back();
			Assert.True(game.Until(() => !OptionPopup.isShowOption() && !game.Screen.Contains("OptionPopup(Clone)")), game.Screen);
			// Leaving by the ring's title button leaves the back key working on later screens.
			Tap(game, "MoveRoot/Option");
			game.Run(1);
			Tap(game, "OptionTitleButton");
			Assert.True(game.UntilScreen("scene: Title"), game.Screen);
			game.Load("DataLoad");
			// Waiting for LoadSlot1Locked makes sure DataLoad has drawn its slots before back is
			// pressed.
			Assert.True(game.UntilScreen("LoadSlot1Locked"), game.Screen);
			game.Run(1);
			EngineHost.Back();
			Assert.True(game.UntilScreen("scene: TopMenu"), game.Screen);
		}
	}

	[Fact]
	public void HoldingReadTurnsThePagesUntilReleasedAndSkipShowsItsState()
	{
		using (Game game = Registered())
		{
			game.Load("GameMain");
			PageShows(game, "まぶしい光");
			// Holding ReadButton turns pages without touches, until the second page's text shows.
			EngineHost.Press("ReadButton", true);
			Assert.True(game.Until(() => Page().Contains("やあ")), game.Screen);
			EngineHost.Press("ReadButton", false);
			// Three seconds after release the engine is still waiting on the same page, so page
			// turning stopped with the button.
			game.Run(3);
			Assert.True(Waiting() && Page().Contains("やあ"), Page());
			EngineHost.Press("ReadButton", true);
			// Holding again runs on until the two choices of the branch exist as
			// OneColumnSelection objects.
			Assert.True(game.Until(() => Object.FindObjectsOfType(typeof(OneColumnSelection)).Length == 2), game.Screen);
			EngineHost.Press("ReadButton", false);
			// Skip sets the actor's forced text skip, and its label switches to the ON text.
			game.Send("SkipButton", "OnClick");
			Assert.True(Engine().actor.isForceTextSkip);
			Assert.Contains("SkipButton/Label: label \"SKIP\\nON\"", game.Screen);
		}
	}

	[Fact]
	public void TheInGameMenuShowsLockedItemsAndTheBacklogOpensOnceUnlocked()
	{
		using (Game game = Registered())
		{
			SecondPage(game);
			// The drag on the touch panel opens the backlog only once it is unlocked, so nothing
			// opens yet.
			EngineHost.Drag("TouchPanel", 0, 200);
			game.Run(1);
			Assert.DoesNotContain("BackLogPopup", game.Screen);
			Tap(game, "G_MenuButton");
			Assert.True(game.UntilScreen("MenuBackLogLock: sprite menu_backlog_lock"), game.Screen);
			Assert.Contains("MenuSaveLock: sprite menu_save_lock", game.Screen);
			Assert.Contains("MenuLoadLock: sprite menu_load_lock", game.Screen);
			// Tapping a locked item opens a notice on how to unlock it instead of the item.
			Tap(game, "MenuBackLogLock");
			Assert.True(game.UntilScreen("バックログ（読み戻し）とは？"), game.Screen);
			Tap(game, "ClosedFunctionCloseButton");
			Tap(game, "MenuCloseButton");
			// SetReadBack unlocks the backlog and OpenSaveSlot(0) opens slot 1; GameMain is
			// reloaded so the menu is drawn with both unlocked.
			Data.limiterItems.SetReadBack();
			Data.limiterItems.OpenSaveSlot(0);
			game.Load("GameMain");
			PageShows(game, "やあ");
			Tap(game, "G_MenuButton");
			Assert.True(game.UntilScreen("MenuSaveButton: label"), game.Screen);
			Tap(game, "MenuBackLogButton");
			Assert.True(game.UntilScreen("BackLogPopup(Clone)/ScrollView/LogArea/LogText: label"), game.Screen);
			// The backlog holds the first page's text from the history.
			Assert.Contains("まぶしい光で目が覚めた", game.Screen);
			Tap(game, "BackLogOKButton");
			Assert.True(game.Until(() => Waiting() && !game.Screen.Contains("BackLogPopup")), game.Screen);
			EngineHost.Drag("TouchPanel", 0, 200);
			game.Run(1);
			Assert.Contains("BackLogPopup(Clone)/ScrollView/LogArea/LogText: label", game.Screen);
			Tap(game, "BackLogOKButton");
			Assert.True(game.Until(() => Waiting() && !game.Screen.Contains("BackLogPopup")), game.Screen);
			// A drag of -200, the opposite way, moves on to the next page instead of opening the
			// backlog.
			EngineHost.Drag("TouchPanel", 0, -200);
			PageShows(game, "どちらへ行こう");
		}
	}

	[Fact]
	public void ExitAsksFirstTheBackKeyCancelsThenItSavesAndGoesToTheTopMenu()
	{
		using (Game game = Registered())
		{
			SecondPage(game);
			Tap(game, "G_ExitButton");
			// The back key on the exit popup cancels it, and the story stays put.
			EngineHost.Back();
			Assert.True(game.Until(() => !game.Screen.Contains("TwoButtonPopupLeft")));
			Tap(game, "G_ExitButton");
			Tap(game, "LeftButton");
			Assert.True(game.Until(() => EngineHost.CurrentScene == "TopMenu"), game.Screen);
			// Confirming saves the autosave at page 2, the page that was open, before going to the
			// top menu.
			Assert.Equal(2, Data.autoSaveData.Page);
		}
	}

	[Fact]
	public void ScriptCommandsMarkTheStoryReadAskForAReviewOnceAndGoToTheTitle()
	{
		using (Game game = Registered())
		{
			SecondPage(game);
			// Script commands reach GameMain through OnExternalCommand; CompAllReadKey marks every
			// scenario as read.
			game.Send("GameMain", "OnExternalCommand", "CompAllReadKey");
			Assert.True(Data.isCompleteAllScenarioRead());
			game.Send("GameMain", "OnExternalCommand", "firstReview");
			Tap(game, "NoReviewButton");
			Assert.True(game.Until(() => !game.Screen.Contains("ReviewPopup") && Waiting()), game.Screen);
			// Declining the review still sets the _review_firstReview flag, so a second
			// firstReview shows no popup.
			Assert.True(SaveData.system.flags.ContainsKey("_review_firstReview"));
			game.Send("GameMain", "OnExternalCommand", "firstReview");
			game.Run(1);
			Assert.DoesNotContain("ReviewPopup", game.Screen);
			game.Send("GameMain", "OnExternalCommand", "title");
			Assert.True(game.Until(() => EngineHost.CurrentScene == "Title"), game.Screen);
			// Going to the title by script leaves the autosave uninitialized.
			Assert.False(Data.autoSaveData.isInitialized());
		}
	}

	[Fact]
	public void ASaveToAnOpenSlotIsLoadedBackWithItsPageAndBacklog()
	{
		using (Game game = Registered())
		{
			// Index 0 is save slot 1, the slot the taps below use.
			Data.limiterItems.OpenSaveSlot(0);
			SecondPage(game);
			Tap(game, "G_MenuButton");
			Tap(game, "MenuSaveButton");
			Tap(game, "SaveSlot1");
			Tap(game, "SaveSlot1");
			Tap(game, "SaveOKButton");
			Tap(game, "SaveCompleteOKButton");
			PageShows(game, "やあ、ようやく起きたね");
			game.Send("TouchPanel", "OnClick");
			Assert.True(game.Until(() => Object.FindObjectsOfType(typeof(OneColumnSelection)).Length == 2));
			((Component)Object.FindObjectsOfType(typeof(OneColumnSelection))[1]).gameObject.SendMessage("OnClick");
			// The second choice takes the story past the saved page before the load.
			PageShows(game, "森の小道を抜けて");
			Tap(game, "G_MenuButton");
			Tap(game, "MenuLoadButton");
			Tap(game, "LoadSlot1");
			Tap(game, "LoadSlot1");
			Tap(game, "LoadOKButton");
			PageShows(game, "やあ、ようやく起きたね");
			// The load returns to the saved page: the script is back at cp1-101, and the history
			// holds the first page but not the saved page itself.
			Assert.Contains("cp1-101", SaveData.autosave.script);
			Assert.Contains(Engine().history.items, i => i.text.Contains("まぶしい光"));
			Assert.DoesNotContain(Engine().history.items, i => i.text.Contains("やあ"));
		}
	}

	[Fact]
	public void ALongPressOnAUsedSlotDeletesItForGood()
	{
		string data = Game.NewDataFolder();
		using (Game game = Registered(data))
		{
			Data.limiterItems.OpenSaveSlot(0);
			// Writes a used save straight into slot 1; its "x" text is what the slot label ends
			// with.
			Data.continueData[0].setSavePosition(1, 1, "cp1/cp1-101.txt", 2, "x", "2024/01/01 00:00", new System.Collections.Generic.Dictionary<string, string>());
			game.Load("DataLoad");
			Assert.True(game.UntilScreen("\\nx\"\n"), game.Screen);
			game.Run(1);
			// This press and release act as the long press, which leads to the delete prompt.
			EngineHost.Press("LoadSlot1", true);
			EngineHost.Press("LoadSlot1", false);
			Tap(game, "DeleteOKButton");
			Assert.True(game.UntilScreen("DataDeleteCompletePopup(Clone)"), game.Screen);
			Assert.True(game.UntilScreen("LoadSlot1/Label: label \"---\""), game.Screen);
		}
		// A fresh Game on the same folder shows that the deletion was saved and survives a
		// restart.
		using (Game again = Registered(data))
			Assert.False(Data.continueData[0].isInitialized());
	}

	[Fact]
	public void OnlyOpenSlotsTakeASaveAndAnEmptySlotLoadsNothing()
	{
		using (Game game = Registered())
		{
			game.Load("DataSave");
			Assert.True(game.UntilScreen("SaveSlot1Locked: sprite slot_locked"), game.Screen);
			game.Run(1);
			// A tap on the locked slot, then on its locked overlay, brings up the unlock notice
			// and no save popup.
			game.Send("SaveSlot1", "OnClick");
			Tap(game, "SaveSlot1Locked");
			Assert.True(game.UntilScreen("セーブ・ロードを使用するには？"), game.Screen);
			Assert.DoesNotContain("DataSavePopup", game.Screen);
			Data.limiterItems.OpenSaveSlot(0);
			game.Load("DataLoad");
			Assert.True(game.UntilScreen("LoadSlot1/Label: label \"---\""), game.Screen);
			// An open but empty slot shows "---" and has its collider off, so it cannot be tapped
			// to load; slot 2 stays locked.
			Assert.False(GameObject.Find("LoadSlot1").GetComponent<BoxCollider>().enabled);
			Assert.Contains("LoadSlot2Locked", game.Screen);
		}
	}

	[Fact]
	public void SoundOffAndASlowerTextSpeedHoldAcrossStarts()
	{
		string data = Game.NewDataFolder();
		using (Game game = Registered(data))
		{
			SecondPage(game);
			Tap(game, "G_MenuButton");
			Tap(game, "MenuConfigButton");
			Tap(game, "SoundOffButton");
			// Dragging the text speed slider to 0.2 gives a text interval of 0.08, which is
			// checked to three decimal places after both starts.
			game.Send("FontIntervalSlider", "OnDragTo", "0.2");
			// Closing the config brings up a new engine, so the old one is kept to wait until it
			// is replaced.
			ScenarioEngine.ScenarioEngine before = Engine();
			Tap(game, "ConfigCloseButton");
			Assert.True(game.Until(() => Engine() != before && Waiting()), game.Log.ToString());
			Assert.Equal(0.08f, Setting.text.interval, 3);
			Assert.Contains("bgm01 (muted)", game.Screen);
		}
		using (Game game = Registered(data))
		{
			game.Load("GameMain");
			PageShows(game, "やあ");
			Assert.Equal(0.08f, Setting.text.interval, 3);
			// After the restart, the listener volume is 0 and the saved sound setting is off.
			Assert.Equal(0f, AudioListener.volume);
			Assert.False(Data.systemSaveData.Sound);
		}
		// The shared folder outlives both Games, so it is removed here.
		Directory.Delete(data, true);
	}

	[Fact]
	public void TheBackKeyClosesThePopupAndOnTheTitleAsksBeforeQuitting()
	{
		using (Game game = Registered())
		{
			SecondPage(game);
			Tap(game, "G_MenuButton");
			game.Run(1);
			EngineHost.Back();
			Assert.True(game.Until(() => !game.Screen.Contains("GameMenuPopup")), game.Screen);
			Tap(game, "G_MenuButton");
			Tap(game, "MenuCloseButton");
			game.Load("Title");
			Assert.True(game.UntilScreen("NewsText"), game.Screen);
			// Three seconds pass on the title before back is pressed; the quit prompt shows and no
			// quit is requested yet.
			game.Run(3);
			EngineHost.Back();
			Assert.True(game.UntilScreen("終了確認"), game.Screen);
			Assert.False(EngineHost.QuitRequested);
		}
	}

	[Fact]
	public void ADamagedContinueFileStartsTheStoryOverAndIsWrittenAnew()
	{
		string data = Game.NewDataFolder();
		using (Game game = Registered(data))
		{
			SecondPage(game);
			// Turns sound off so there is a system setting to check after the continue file is
			// damaged.
			Data.systemSaveData.setSound(false);
			game.Run(1);
		}
		string file = Path.Combine(data, "persistent", "oz_continue.dat");
		byte[] bytes = File.ReadAllBytes(file);
		// XOR with 0x5a from byte 40 onward garbles the rest of the continue file and keeps its
		// first 40 bytes as they were.
		for (int i = 40; i < bytes.Length; i++) bytes[i] ^= 0x5a;
		File.WriteAllBytes(file, bytes);
		using (Game game = Registered(data))
		{
			// The damaged autosave reads as uninitialized, yet the sound setting is still off; the
			// story then plays again to page 2.
			Assert.False(Data.autoSaveData.isInitialized());
			Assert.False(Data.systemSaveData.Sound);
			SecondPage(game);
		}
		// A third start reads page 2, which shows the continue file was written anew.
		using (Game game = Registered(data))
			Assert.Equal(2, Data.autoSaveData.Page);
		Directory.Delete(data, true);
	}
}
