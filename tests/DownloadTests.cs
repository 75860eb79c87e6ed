// Chapter resources: downloaded by the DataDL, DataReDL and GameMainWait scenes (BackDL), read back from the cache.
using System;
using System.IO;
using System.Reflection;
using Obnedor;
using UnityEngine;
using Xunit;

public class DownloadTests
{
	static string Cached(string name) { return Path.Combine(Application.persistentDataPath, name); }

	// A new user who agreed to the terms and got registered on the title screen.
	static void Register(Game game)
	{
		game.Load("Start");
		Assert.True(game.UntilScreen("TermsCheckPopup(Clone)/AgreeButton"), game.Screen);
		game.Send("AgreeButton", "OnClick");
		Assert.True(game.UntilScreen("NewsText"), game.Screen);
		game.Run(10);
	}

	// Chapter 1 through the DataDL scene, opened with no scene to go back to: it ends on TopMenu.
	static void Download(Game game)
	{
		Register(game);
		game.Load("DataDL");
		// The first visit to the top menu tells of the added episode.
		Assert.True(game.UntilScreen("新しいエピソードが追加されました"), game.Screen);
		game.Send("LeftButton", "OnClick");
		game.Run(5);
	}

	[Fact]
	public void StartingTheStoryDownloadsChapterOneOnceAndGameMainReadsIt()
	{
		using (Game game = new Game())
		{
			Register(game);
			game.Load("TopMenu");
			game.Run(5);
			game.Send("GameStart", "OnClick");
			Assert.True(game.UntilScreen("DataDL/NowLoadingPopup/Bar: sprite loading_bar"), game.Screen);
			Assert.True(game.UntilScreen("BackGround/UITexture: texture bg01"), game.Screen);
			Assert.Equal("GameMain", EngineHost.CurrentScene);
			Assert.True(BackDL.hasChapter(1));
			Assert.Contains("load text file is : [file://" + Cached("Scenario/cp1/cp1-101.unity3d"), game.Log.ToString());

			game.Load("TopMenu");
			game.Run(5);
			game.Log.GetStringBuilder().Clear();
			game.Send("GameStart", "OnClick");
			Assert.True(game.Until(() => EngineHost.CurrentScene == "GameMain"), game.Screen);
			Assert.DoesNotContain("[scene] DataDL", game.Log.ToString());
			Assert.DoesNotContain("Scenario/cp1/cp1-101.unity3d\n", game.Log.ToString());
		}
	}

	[Fact]
	public void AScriptAndAnImageAreReadBackFromTheCache()
	{
		using (Game game = new Game())
		{
			Download(game);
			string text = null, define = null, checkedText = null, single = null;
			Texture image = null;
			LoadText loadText = CommonManager.GetInstance().GetOptionManager<LoadText>();
			ScenarioEngine.ResourceManager.LoadText("Scenario/cp1/cp1-101.txt", t => text = t);
			ScenarioEngine.ResourceManager.LoadTextureQueue("Image/bg01.png", (Action<Texture>)(t => image = t));
			AssetBundleFileCheckerLoader.StartLoadText(Cached("ScriptUtility/define.unity3d"), t => checkedText = t);
			loadText.StartLoadText("ScriptUtility/top", () => single = loadText.text);
			CommonManager.GetInstance().GetOptionManager<LoadTexture>().Queue("ScriptUtility/define", t => define = t);
			Assert.True(game.Until(() => text != null && image != null && checkedText != null && single != null && define != null), game.Log.ToString());
			Assert.StartsWith("// cp1-101", text);
			Assert.Equal("bg01", image.name);
			Assert.Equal(checkedText, define);
			Assert.NotEqual("", define);
			Assert.StartsWith("// top", single);
		}
	}

	[Fact]
	public void TheOptionRingsReDownloadRepairsADeletedFile()
	{
		using (Game game = new Game())
		{
			Download(game);
			File.Delete(Cached("Image/bg01.unity3d"));
			Assert.False(BackDL.hasChapter(1));
			game.Send("Option", "OnClick");
			Assert.True(game.UntilScreen("OptionReDLButton"), game.Screen);
			game.Run(1);
			game.Send("OptionReDLButton", "OnClick");
			game.Send("LeftButton", "OnClick");
			Assert.True(game.UntilScreen("ダウンロードが完了しました。"), game.Screen);
			Assert.True(BackDL.hasChapter(1));
			Assert.Equal("1.0.0.a", ApplicationInfo.ResourceVersion);
			game.Run(1);
			game.Send("LeftButton", "OnClick");
			Assert.True(game.UntilScreen("scene: TopMenu"), game.Screen);
		}
	}

	[Fact]
	public void AnUnreadableScriptLeadsGameMainToDataReDLWhichFetchesItAgain()
	{
		using (Game game = Game.Registered())
		{
			File.WriteAllText(Cached("Scenario/cp1/cp1-101.unity3d"), "not a bundle");
			game.Load("GameMain");
			Assert.True(game.UntilScreen("ゲームデータに\\n破損が見つかりました。"), game.Screen);
			game.Run(1);
			game.Send("LeftButton", "OnClick");
			Assert.True(game.UntilScreen("ダウンロードが完了しました。"), game.Screen);
			game.Run(1);
			game.Send("LeftButton", "OnClick");
			Assert.True(game.Until(() => Game.Page().Contains("まぶしい光")), game.Screen);
		}
	}

	[Fact]
	public void TheWaitScreenFinishesTheDownloadOfAllChaptersThenGoesToTopMenu()
	{
		using (Game game = new Game())
		{
			Download(game);
			Assert.Equal("0.0.0", ApplicationInfo.ResourceVersion);
			Assert.Equal("1.0.0.a", ApplicationInfo.LoadingResourceVersion);
			game.Load("GameMainWait");
			Assert.True(game.UntilScreen("GameMainWait/NowLoadingPopup/Bar"), game.Screen);
			Assert.True(game.UntilScreen("scene: TopMenu"), game.Screen);
			Assert.Equal("1.0.0.a", ApplicationInfo.ResourceVersion);
			Assert.Equal("", ApplicationInfo.LoadingResourceVersion);
		}
	}

	[Fact]
	public void AResourceVersionOfMajorBelowOneOrNotOfFourPartsResetsTheDownloads()
	{
		using (Game game = new Game())
		{
			BackDL bdl = CommonManager.GetInstance().GetOptionManager<BackDL>();
			string old = Path.Combine(Application.temporaryCachePath, "old.unity3d");
			foreach (string version in new string[] { "1.0.0", "0.9.9.z", "" })
			{
				ApplicationInfo.ResourceVersion = version;
				File.WriteAllText(old, "");
				bdl.UpdateResourceVersion();
				Assert.Equal("0.0.0", ApplicationInfo.ResourceVersion);
				Assert.False(File.Exists(old));
			}
			ApplicationInfo.ResourceVersion = "1.0.0.a";
			ApplicationInfo.ChapterResourceList = "{\"a.unity3d\":1}";
			bdl.UpdateResourceVersion();
			Assert.Equal("1.0.0.a", ApplicationInfo.ResourceVersion);
			ApplicationInfo.LoadingResourceVersion = "0.1.0.a";
			bdl.UpdateResourceVersion();
			Assert.Equal("", ApplicationInfo.LoadingResourceVersion + ApplicationInfo.ChapterResourceList);
		}
	}

	[Fact]
	public void ServerPathsMapToCacheNamesOfTheScreensSize()
	{
		using (Game game = new Game())
		{
			BackDL bdl = CommonManager.GetInstance().GetOptionManager<BackDL>();
			MethodInfo enable = typeof(BackDL).GetMethod("getEnableFilename", BindingFlags.NonPublic | BindingFlags.Instance);
			MethodInfo load = typeof(BackDL).GetMethod("getLoadFilenameByEnableFilename", BindingFlags.NonPublic | BindingFlags.Instance);
			Func<bool, string, string> cacheName = (large, path) => (string)enable.Invoke(bdl, new object[] { large, path });
			Assert.Equal("Image/a.unity3d", cacheName(false, "base/Image/a.unity3d"));
			Assert.Equal("", cacheName(false, "large/Image/a.unity3d"));
			Assert.Equal("Image/a.unity3d", cacheName(true, "large/Image/a.unity3d"));
			Assert.Equal("", cacheName(true, "base/Image/a.unity3d"));
			Assert.Equal("Scenario/cp1/x.unity3d", cacheName(true, "Scenario/cp1/x.unity3d"));
			Assert.Equal("", cacheName(false, "Scenario/cp1/x.txt"));
			Assert.Equal("large/Image/a.unity3d", load.Invoke(bdl, new object[] { true, "Image/a.unity3d" }));
			Assert.Equal("Scenario/cp1/x.unity3d", load.Invoke(bdl, new object[] { false, "Scenario/cp1/x.unity3d" }));
		}
	}

	[Fact]
	public void AChapterIsThereWhenEveryFileUpToItIsCachedAndOneIsItsOwn()
	{
		using (Game game = new Game())
		{
			Assert.False(BackDL.hasChapter(1));
			ApplicationInfo.ChapterResourceList = "{\"a.unity3d\":1,\"b.unity3d\":2,\"c.unity3d\":4}";
			File.WriteAllText(Cached("a.unity3d"), "");
			File.WriteAllText(Cached("c.unity3d"), "");
			Assert.True(BackDL.hasChapter(1));
			Assert.False(BackDL.hasChapter(2));
			Assert.False(BackDL.hasChapter(3));
			File.WriteAllText(Cached("b.unity3d"), "");
			Assert.True(BackDL.hasChapter(2));
			Assert.False(BackDL.hasChapter(3));
			Assert.True(BackDL.hasChapter(4));
		}
	}
}
