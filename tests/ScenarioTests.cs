/*
 * Checks the scenario engine three ways: chapter 1 playing through a branch, the Parser's tokens
 * for a sample script, and flag tags evaluated at run time. Each test has the harness place
 * chapter 1 in its data folder and waits for the title scene before it parses or loads GameMain.
 * Name joins the characters of the current name layer, or returns an empty string when there is no
 * such layer. Tap waits until the engine stops for a touch, then clicks the panel.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using ScenarioEngine;
using UnityEngine;
using Xunit;
using static Game;

public class ScenarioTests
{
	static string Name()
	{
		TextLayer name = LayerManager.GetCurrentNameLayer<TextLayer>();
		return name == null ? "" : string.Concat(name.characters.Select(c => c.chara));
	}

	/// <summary>Waits for the page to stop for a touch, then taps.</summary>
	static void Tap(Game game)
	{
		Assert.True(game.Until(() => Engine().hasStarted && Engine().actor.isStopUntilTouch));
		game.Send("TouchPanel", "OnClick");
	}

	[Fact]
	public void ChapterOnePlaysItsPagesTakesTheChosenBranchAndAutosaves()
	{
		using (Game game = new Game())
		{
			game.PlaceChapter1();
			game.Load("Start");
			Assert.True(game.UntilScreen("scene: Title"));
			game.Load("GameMain");
			Assert.True(game.Until(() => Page().Contains("まぶしい光で目が覚めた")), game.Log.ToString());
			// A non-empty name shows that the first page set a speaker.
			Assert.NotEqual("", Name());
			Tap(game);
			Assert.True(game.Until(() => Page().Contains("やあ、ようやく起きたね")));
			Tap(game);
			Assert.True(game.Until(() => Object.FindObjectsOfType(typeof(Obnedor.OneColumnSelection)).Length == 2));
			// The second choice leads to cp1-103.
			((Component)Object.FindObjectsOfType(typeof(Obnedor.OneColumnSelection))[1]).gameObject.SendMessage("OnClick");
			Assert.True(game.Until(() => Page().Contains("森の小道を抜けて、街の門に着いた。")), Page());
			// The autosave follows the branch into cp1-103.
			Assert.Contains("cp1-103", SaveData.autosave.script);
			Assert.True(Engine().history.items.Count >= 3);
		}
	}

	[Fact]
	public void ParserBreaksTextLinesDropsCommentsAndUnknownTagsAndExpandsShorthands()
	{
		using (Game game = new Game())
		{
			game.PlaceChapter1();
			game.Load("Start");
			Assert.True(game.UntilScreen("scene: Title"));
			// The input holds a block comment, a // line comment, an unknown <zz> tag, the b1
			// selection shorthand, a comparison i001>3 and a bare flag i002.
			var tokens = new Parser().Analyze("</*>note<*/>一行目 // cut\n<zz><b1=cp1/x.txt txt=\"A B\"><i001>3>\n<i002>後\n");
			Assert.Equal(new[] { "Text", "LineBreak", "Selection", "FlagChecker", "FlagChecker", "Text", "LineBreak" }, tokens.Where(t => t.type != Parser.TokenType.End).Select(t => t.className));
			// The text token keeps the space that came before the cut // comment.
			Assert.Equal("一行目 ", tokens[0].option["def"]);
			// b1 gives the selection id 1 and its script, and the quoted txt keeps its inner
			// space.
			Assert.Equal("cp1/x.txt", tokens[2].option["script"]);
			Assert.Equal("1", tokens[2].option["id"]);
			Assert.Equal("A B", tokens[2].option["txt"]);
			// i001>3 becomes a FlagChecker with op gt.
			Assert.Equal("gt", tokens[3].option["op"]);
			// A bare flag closes at its own bracket.
			Assert.Equal("0", tokens[4].option["v"]);
			Assert.Equal("後", tokens[5].option["def"]);
			Assert.Equal(Parser.TokenType.End, tokens.Last().type);
		}
	}

	[Fact]
	public void FlagPluginsSetAddAndBranch()
	{
		using (Game game = new Game())
		{
			game.PlaceChapter1();
			// Replaces the placed cp1-101 bundle with a zip holding a one-line script, so GameMain
			// plays that script.
			string bundle = Path.Combine(game.Data, "persistent", "Scenario", "cp1", "cp1-101.unity3d");
			File.Delete(bundle);
			using (ZipArchive zip = ZipFile.Open(bundle, ZipArchiveMode.Create))
			using (StreamWriter w = new StreamWriter(zip.CreateEntry("cp1-101.txt").Open()))
				w.Write("<cn=1><pn=1><as><j001=1><j001+1><i001=2>二です<else>ちがう</i><i001>1>大きい<else>小さい</i><w>\n");
			game.Load("Start");
			Assert.True(game.UntilScreen("scene: Title"));
			game.Load("GameMain");
			Assert.True(game.Until(() => Engine() != null && Engine().hasStarted && Engine().actor.isStopUntilTouch), game.Log.ToString());
			// Flag 1 is set to 1 and then raised by 1 to 2, so i001=2 gives the first branch and
			// i001>1 is true, which joins to this text.
			Assert.Equal("二です大きい", Page());
		}
	}
}
