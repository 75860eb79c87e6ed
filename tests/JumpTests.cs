/*
 * Tests the chapter, flowchart, paragraph and episode jump scenes for a player from Registered,
 * who has chapter 1 on the device. Tests set read flags and save data directly through
 * DataManager, or replace a flowchart with PlaceFlow, then open the scenes by tapping named
 * objects and check the described screen and the autosave. PlaceFlow writes a zip holding one JSON
 * entry at the path a downloaded flowchart takes. The flowchart JSON here has a "chapter" table
 * naming left and right branch nodes, and each node gives its chapter, paragraph, file, title and
 * gating flag. Read marks scenario files as read through pass_ flags.
 */
using System.IO;
using System.IO.Compression;
using Obnedor;
using UnityEngine;
using Xunit;
using static Game;

public class JumpTests
{
	/// <summary>
	/// A right-branch node p9 for chapter 1, paragraph 9 in cp1-103, gated by the flag pass_ep1,
	/// with cp1-101 as its near point.
	/// </summary>
	const string Right = "\"p9\":{\"overlap\":0,\"chapter\":1,\"paragraph\":9,\"filename\":\"cp1/cp1-103.txt\",\"page\":0,\"nearchapter\":1,\"nearparagraph\":1,\"nearfilename\":\"cp1/cp1-101.txt\",\"nearpage\":0,\"title\":\"番外\",\"flag\":{\"0\":\"pass_ep1\"}}";
	/// <summary>
	/// One EV episode e1 at chapter 9 costing 5 crystals, with episode id 3; the crystal test
	/// checks both numbers.
	/// </summary>
	const string Extra = "{\"e1\":{\"title\":\"街のうわさ\",\"chapter\":9,\"paragraph\":1,\"filename\":\"cp1/cp1-103.txt\",\"page\":0,\"openCrystal\":5,\"episodeID\":3}}";

	static DataManager Data { get { return DataManager.GetDataManager(); } }

	/// <summary>Puts a flowchart on the device as a downloaded bundle.</summary>
	static void PlaceFlow(Game game, string id, string json)
	{
		string bundle = Path.Combine(game.Data, "persistent", "ScriptUtility", "chapter" + id + "_flow2.unity3d");
		// Any earlier file is removed first, since ZipFile.Open in Create mode fails when the file
		// already exists; File.Delete does nothing when it is missing.
		File.Delete(bundle);
		using (ZipArchive zip = ZipFile.Open(bundle, ZipArchiveMode.Create))
		using (StreamWriter w = new StreamWriter(zip.CreateEntry("chapter" + id + "_flow2.json").Open()))
			w.Write(json);
	}

	static void Read(params string[] files)
	{
		// Each name becomes a pass_ flag, e.g. Read("cp1-101") sets pass_cp1-101 to "1".
		foreach (string f in files) Data.gameRootData.Flags["pass_" + f] = "1";
	}

	static void OpenFlow(Game game, int chapter)
	{
		game.Load("ChapterJump");
		Assert.True(game.UntilScreen("ChapterJump/MoveRoot/Back"), game.Screen);
		// Three seconds let the chapter buttons finish sliding in before the tap.
		game.Run(3);
		game.Send("Chapter" + chapter, "OnClick");
		Assert.True(game.UntilScreen("FlowJump/Scroll/ButtonL(Clone)"), game.Screen);
		// The flowchart buttons are waited for, then given three seconds more before tests tap
		// them.
		game.Run(3);
	}

	[Fact]
	public void AfterReadingIntoChapterOneItsChapterIsOpenLaterOnesLockedAndItsFlowchartShowsThePointsRead()
	{
		using (Game game = Registered())
		{
			game.Load("GameMain");
			ScenarioEngine.ScenarioEngine engine = null;
			// The engine is looked up again on each pass; the loop waits until the script stops
			// for a touch, then taps, twice over.
			for (int i = 0; i < 2; i++)
			{
				Assert.True(game.Until(() => (engine = (ScenarioEngine.ScenarioEngine)System.Linq.Enumerable.FirstOrDefault(Object.FindObjectsOfType(typeof(ScenarioEngine.ScenarioEngine)))) != null && engine.hasStarted && engine.actor.isStopUntilTouch), game.Screen);
				game.Send("TouchPanel", "OnClick");
			}
			Assert.True(game.UntilScreen("森の小道へ入る"), game.Screen);
			game.Send("OneColumnSelection(Clone)#2", "OnClick");
			Assert.True(game.UntilScreen("森の小道を抜けて"), game.Screen);
			OpenFlow(game, 1);
			// Points already read show their titles, and unread ones show ？？？.
			Assert.Contains("ButtonL(Clone)/Title: label \"目覚め\"", game.Screen);
			Assert.Contains("ButtonL(Clone)/Title: label \"？？？\"", game.Screen);
			Assert.Contains("ButtonL(Clone)/Title: label \"分かれ道\"", game.Screen);
			game.Send("Back", "OnClick");
			Assert.True(game.UntilScreen("ChapterJump/MoveRoot/Chapter1: sprite"), game.Screen);
			// Only chapter 1 was read, so chapter 2 shows its lock instead of its button.
			Assert.Contains("ChapterJump/MoveRoot/Lock2", game.Screen);
			Assert.DoesNotContain("ChapterJump/MoveRoot/Chapter2", game.Screen);
		}
	}

	[Fact]
	public void ChaptersUpToTheFurthestReadOpenAndTheRestStayLocked()
	{
		using (Game game = Registered())
		{
			// Furthest point read is chapter 3, so chapters 1 to 3 open, Lock4 appears and Lock3
			// does not.
			Data.gameRootData.SetTopChapter(3, 1);
			game.Load("ChapterJump");
			Assert.True(game.UntilScreen("ChapterJump/MoveRoot/Back"), game.Screen);
			Assert.Contains("MoveRoot/Chapter3: sprite", game.Screen);
			Assert.Contains("MoveRoot/Lock4", game.Screen);
			Assert.DoesNotContain("MoveRoot/Lock3", game.Screen);
		}
	}

	[Fact]
	public void AReadPointJumpsIntoTheStoryThereWithTheAutosaveRewrittenAndTheHistoryCleared()
	{
		using (Game game = Registered())
		{
			Read("cp1-101", "cp1-103");
			// With the chapter start set, a tap on a read point offers the jump; the test on
			// unread points shows that without it a crystal unlock popup comes up instead.
			Data.limiterItems.SetChapterStart();
			OpenFlow(game, 1);
			game.Send("ColliderBoxD#3", "OnClick");
			Assert.True(game.UntilScreen("第1章-3:「分かれ道」"), game.Screen);
			game.Send("LeftButton", "OnClick");
			Assert.True(game.UntilScreen("門の向こうから"), game.Screen);
			Assert.Equal("cp1/cp1-103.txt", Data.autoSaveData.Filename);
			Assert.Equal(3, Data.autoSaveData.SubChapter);
			// The jump rewrites the autosave to cp1-103 at sub-chapter 3 and resets the flag "091"
			// to "0".
			Assert.Equal("0", Data.autoSaveData.Flags["091"]);
		}
	}

	[Fact]
	public void AnUnreadPointAndALockedChapterJumpRefuse()
	{
		using (Game game = Registered())
		{
			Read("cp1-101");
			OpenFlow(game, 1);
			game.Send("ColliderBoxD#1", "OnClick");
			// Before SetChapterStart, a tap on a point asks for a crystal unlock.
			Assert.True(game.UntilScreen("クリスタルによる解放"), game.Screen);
			game.Send("LeftButton", "OnClick");
			game.Run(3);
			Data.limiterItems.SetChapterStart();
			game.Send("ColliderBoxD#2", "OnClick");
			// After SetChapterStart, the unread point is refused with a different message, and the
			// scene stays FlowJump.
			Assert.True(game.UntilScreen("シナリオ未読のため"), game.Screen);
			game.Send("LeftButton", "OnClick");
			game.Run(2);
			Assert.Equal("FlowJump", EngineHost.CurrentScene);
		}
	}

	[Fact]
	public void TheRightBranchNeedsTheStoryCleared()
	{
		using (Game game = Registered())
		{
			// A flowchart with p101 on the left and the locked p9 on the right.
			PlaceFlow(game, "1", "{\"chapter\":{\"0\":{\"left\":\"p101\",\"right\":\"p9\"}},\"p101\":{\"overlap\":0,\"chapter\":1,\"paragraph\":1,\"filename\":\"cp1/cp1-101.txt\",\"page\":0,\"title\":\"目覚め\",\"nontitle\":\"？\",\"flag\":{\"0\":\"pass_cp1-101\"}}," + Right + "}");
			Data.limiterItems.SetChapterStart();
			OpenFlow(game, 1);
			Assert.Contains("ButtonR(Clone)/LockKey", game.Screen);
			game.Send("ColliderBoxD#2", "OnClick");
			// A tap on the second collider opens no two-button popup. The scroll is then dragged
			// 400 to the left and the right node's collider is tapped, which asks for the story to
			// be cleared.
			Assert.Null(GameObject.Find("TwoButtonPopupLeft(Clone)"));
			EngineHost.Drag("Scroll", -400, 0);
			game.Send("ColliderBoxD", "OnClick");
			Assert.True(game.UntilScreen("本編のクリアが必要です"), game.Screen);
		}
	}

	[Fact]
	public void AnExtraEpisodeCostsCrystalsBeforeItsJump()
	{
		using (Game game = Registered())
		{
			PlaceFlow(game, "1", "{\"chapter\":{\"0\":{\"left\":\"p101\",\"right\":\"p9\"}},\"p101\":{\"overlap\":0,\"chapter\":1,\"paragraph\":1,\"filename\":\"cp1/cp1-101.txt\",\"page\":0,\"title\":\"目覚め\",\"nontitle\":\"？\",\"flag\":{\"0\":\"pass_cp1-101\"}}," + Right + "}");
			PlaceFlow(game, "EV", Extra);
			MFRequest request = MFRequest.AttachRequest(new GameObject("DebugStatus"));
			// The debug_status call sets the server's crystal count to 6. It needs a GameObject to
			// run its coroutine, and the test waits for its reply in the log.
			request.StartCoroutine(request.StartRequest("debug_status", "&crystal=6"));
			Assert.True(game.Until(() => game.Log.ToString().Contains("Response[debug_status]")));
			game.Load("TopMenu");
			Assert.True(game.UntilScreen("新しいエピソードが追加されました"), game.Screen);
			game.Send("LeftButton", "OnClick");
			// Six crystals show locally once the top menu has run.
			Assert.Equal(6, Data.limiterItems.CrystalNum);
			Data.limiterItems.SetChapterStart();
			game.Load("ChapterJump");
			Assert.True(game.UntilScreen("ChapterJump/MoveRoot/Chapter9/Drop"), game.Screen);
			game.Run(3);
			game.Send("Chapter9", "OnClick");
			Assert.True(game.UntilScreen("EpisodeJump/MoveRoot/Scroll/Sample(Clone)/NoLinkDrop"), game.Screen);
			Assert.Contains("Sample(Clone)/Locked", game.Screen);
			game.Send("NoLink", "OnClick");
			Assert.True(game.UntilScreen("クリスタルが＜5＞個必要です"), game.Screen);
			game.Send("LeftButton", "OnClick");
			Assert.True(game.UntilScreen("エピソードを解放しました"), game.Screen);
			// Unlocking costs 5 of the 6 crystals, leaving 1, and records episode 3 as open.
			Assert.Equal(1, Data.limiterItems.CrystalNum);
			Assert.True(Data.limiterItems.isEpisode(3));
			game.Send("LeftButton", "OnClick");
			Assert.True(game.Until(() => EngineHost.CurrentScene == "GameMain"), game.Screen);
			// The jump starts the episode at its chapter, 9.
			Assert.Equal(9, Data.autoSaveData.Chapter);
		}
	}

	[Fact]
	public void WithoutChapterJumpTheEpisodeListTellsSoAndTheBackKeyLeadsBack()
	{
		using (Game game = Registered())
		{
			game.Load("EpisodeJump");
			Assert.True(game.UntilScreen("NoEpisodePopup(Clone)/CloseButton"), game.Screen);
			game.Run(1);
			EngineHost.Back();
			// The back key closes the no-episode screen and returns to ChapterJump.
			Assert.True(game.Until(() => EngineHost.CurrentScene == "ChapterJump"), game.Screen);
		}
	}

	[Fact]
	public void TheParagraphListJumpsToAReadParagraphAndLocksTheRest()
	{
		using (Game game = Registered())
		{
			Data.gameRootData.SetTopChapter(1, 2);
			Data.limiterItems.SetChapterStart();
			// Selects chapter 1's paragraph list; with the top at 1-2, paragraphs 1 and 2 open and
			// 3 is locked.
			Data.nextSceneParam["ChapterJump"] = 1;
			game.Load("ParagraphJump");
			Assert.True(game.UntilScreen("MoveRoot/Lock3"), game.Screen);
			Assert.Contains("MoveRoot/Paragraph2", game.Screen);
			game.Send("Paragraph2/Button", "OnClick");
			Assert.True(game.UntilScreen("第1章＜1-2＞"), game.Screen);
			game.Send("OKButton", "OnClick");
			// The chapter header there asks for a wing first.
			Assert.True(game.UntilScreen("UseWingPopup(Clone)"), game.Screen);
			Assert.DoesNotContain("ParagraphJumpPopup", game.Screen);
			// The paragraph jump has already rewritten the autosave to cp1-102 by the time the
			// wing popup shows.
			Assert.Equal("cp1/cp1-102.txt", Data.autoSaveData.Filename);
		}
	}

	[Fact]
	public void TheTopMenuTellsOfAddedEpisodesOnceAndPassesOverADamagedFlowchart()
	{
		using (Game game = Registered())
		{
			game.Load("TopMenu");
			Assert.True(game.UntilScreen("新しいエピソードが追加されました"), game.Screen);
			game.Send("LeftButton", "OnClick");
			// Chapter 1's right branch and the EV flowchart's entry.
			Assert.True(game.Until(() => Data.systemSaveData.GetAddEPPopupCount() == 2));
		}
		// A damaged chapter flowchart is passed over: the EV entry still counts and the menu gets ready.
		using (Game game = Registered())
		{
			// An unreadable chapter 1 flowchart drops its right branch from the count, leaving
			// only the EV entry.
			PlaceFlow(game, "1", "not json");
			game.Load("TopMenu");
			Assert.True(game.UntilScreen("新しいエピソードが追加されました"), game.Screen);
			game.Send("LeftButton", "OnClick");
			Assert.True(game.Until(() => Data.systemSaveData.GetAddEPPopupCount() == 1));
		}
	}

	[Fact]
	public void TheEpisodeLinkInTheStoryLeadsIntoTheExtraEpisode()
	{
		using (Game game = Registered())
		{
			// The story flag, all episodes open and an autosave at chapter 1, paragraph 2 in
			// cp1-102 lead the story to offer the episode after two taps.
			Data.gameRootData.Flags["_se_cp_1020"] = "1";
			Data.limiterItems.SetAllEpisode();
			Data.autoSaveData.setSavePosition(1, 2, "cp1/cp1-102.txt", 0, "", "2024/01/01 00:00", Data.autoSaveData.Flags);
			game.Load("GameMain");
			for (int i = 0; i < 2; i++)
			{
				Assert.True(game.Until(() => Engine() != null && Engine().hasStarted && Engine().actor.isStopUntilTouch), game.Screen);
				game.Send("TouchPanel", "OnClick");
			}
			Assert.True(game.UntilScreen("EpisodePopup(Clone)/SubTitle: label \"[FF99D9]＜街のうわさ＞[-]\""), game.Screen);
			game.Send("EpisodePopup(Clone)/LeftButton", "OnClick");
			Assert.True(game.Until(() => Page().Contains("街にはこんなうわさがあるんだ")), game.Screen);
			// Following the link moves the scenario's autosave to cp9/cp9-101.txt.
			Assert.Equal("cp9/cp9-101.txt", ScenarioEngine.SaveData.autosave.script);
		}
	}

	[Fact]
	public void TheQuickMenuMovesToMyRoom()
	{
		using (Game game = Registered())
		{
			game.Load("GameMainMenu");
			game.Run(3);
			game.Send("QuickMenuButton", "OnClick");
			Assert.True(game.UntilScreen("QuickMenuPopup(Clone)/MyRoomButton"), game.Screen);
			game.Send("MyRoomButton", "OnClick");
			Assert.True(game.Until(() => EngineHost.CurrentScene == "MyRoom"), game.Screen);
			Assert.DoesNotContain("QuickMenuPopup", game.Screen);
		}
	}

	[Fact]
	public void TheScenesNoCodeMovesIntoOpenAndReturn()
	{
		using (Game game = Registered())
		{
			// Each row is a scene, the button to tap and the scene expected after it, allowed 10
			// seconds.
			string[][] scenes = {
				new[] { "NewGame", "ReturnButton", "TopMenu" }, new[] { "LoadGame", "ReturnButton", "TopMenu" },
				new[] { "FirstNotice", "NextButton", "TopMenu" }, new[] { "Chapterstart", "ReturnButton", "TopMenu" },
				new[] { "HourglassRoom", "ReturnButton", "TopMenu" }, new[] { "UserGuide", "ReturnButton", "TopMenu" },
				new[] { "QUICKMenu", "TopMenuButton", "TopMenu" }, new[] { "GameMainMenu", "ChapterJumpButton", "ChapterJump" },
				new[] { "Option", "ReturnButton", "TopMenu" }, new[] { "Logo", "StartButton", "scenario_test" } };
			foreach (string[] s in scenes)
			{
				game.Load(s[0]);
				game.Run(3);
				game.Send(s[1], "OnClick");
				Assert.True(game.Until(() => EngineHost.CurrentScene == s[2], 10), s[0] + "\n" + game.Screen);
			}
			// These scenes are only loaded and run; the test checks that they stay current.
			foreach (string s in new[] { "FirstRegist", "Dummy" })
			{
				game.Load(s);
				game.Run(3);
				Assert.Equal(s, EngineHost.CurrentScene);
			}
		}
	}
}
