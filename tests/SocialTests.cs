/*
 * Exercises present codes, invite codes, the daily action report, handover by code and by mail ID,
 * and the support mail, each through the game's screens and the server. Tests that need a second
 * device open another Game, on a folder from Game.NewDataFolder when it must be reopened later.
 * Saved is always read inside the using block of the game whose data it should reflect.
 */
using System.Collections;
using Obnedor;
using UnityEngine;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// Not cached: each read goes through GetDataManager.
	/// </summary>
	static SystemSaveData Saved { get { return DataManager.GetDataManager().systemSaveData; } }

	// A new player on this data folder: terms accepted, registered, on the title.
	static Game NewPlayer(string data = null)
	{
		// Unlike the shop tests' helper, this one places no chapter first. It is done once the
		// server has assigned a nonzero UserID.
		Game game = new Game(data);
		game.Load("Start");
		Assert.True(game.UntilScreen("AgreeButton"), game.Screen);
		game.Send("AgreeButton", "OnClick");
		Assert.True(game.Until(() => Saved.UserID != 0));
		game.Run(2);
		return game;
	}

	// Taps until the screen shows the expected text (buttons are inert until their scene is ready).
	static void Tap(Game game, string button, string expect)
	{
		// Each poll sends OnClick again, so a tap that lands before the scene is ready is
		// repeated.
		Assert.True(game.Until(() => { game.Send(button, "OnClick"); return game.Screen.Contains(expect); }), game.Screen);
	}

	// A popup's button: one tap.
	static void Press(Game game, string button, string expect)
	{
		// Sent only once, because a repeated tap on a popup button could act twice.
		game.Send(button, "OnClick");
		Assert.True(game.UntilScreen(expect), game.Screen);
	}

	static void EnterCode(Game game, int slot, string code)
	{
		// Opens the code popup from the given campaign slot, types the code and sends it; callers
		// wait for the result message themselves.
		Tap(game, "Campaign" + slot, "PresentPopup(Clone)");
		game.Send("PresentCodeInput", "Insert", code);
		game.Send("PresentSendButton", "OnClick");
	}

	[Fact]
	public void PresentCodeIsRedeemedOnceAndShowsInTheHistory()
	{
		using (Game game = NewPlayer())
		{
			game.Load("Present");
			// The code is entered in lower case first, then in upper case. The second try must be
			// refused and the count must stay 3, so a code matches in either case and redeems only
			// once per player.
			EnterCode(game, 1, "welcome");
			Assert.True(game.UntilScreen("プレゼントコード受付完了"), game.Screen);
			Assert.Equal(3, DataManager.GetDataManager().limiterItems.CrystalNum);
			game.Send("LeftButton", "OnClick");
			// The NewBadge on the history button marks the new entry, which the history scene then
			// lists with its 3 crystals.
			Assert.True(game.UntilScreen("PresentHistoryButton/NewBadge"), game.Screen);
			EnterCode(game, 1, "WELCOME");
			Assert.True(game.UntilScreen("受け取り済みです"), game.Screen);
			Assert.Equal(3, DataManager.GetDataManager().limiterItems.CrystalNum);
			game.Send("LeftButton", "OnClick");
			Tap(game, "PresentHistoryButton", "scene: PresentHistory");
			Assert.True(game.UntilScreen("はじめてのプレゼント\\n  クリスタル3個"), game.Screen);
		}
	}

	[Fact]
	public void WrongAndExpiredPresentCodesAreRefused()
	{
		using (Game game = NewPlayer())
		{
			game.Load("Present");
			EnterCode(game, 1, "NOSUCHCODE");
			Assert.True(game.UntilScreen("間違っているようです"), game.Screen);
			game.Send("LeftButton", "OnClick");
			// The expired code goes through slot 2; after both refusals the crystal count must
			// still be 0.
			EnterCode(game, 2, "OLDCODE");
			Assert.True(game.UntilScreen("期限が\\n切れています"), game.Screen);
			Assert.Equal(0, DataManager.GetDataManager().limiterItems.CrystalNum);
		}
	}

	static void Invite(Game game, string code)
	{
		// Reaches the invite input through the invite-and-action popup and the explanation popup,
		// then types the code and sends it.
		game.Load("TopMenu");
		Tap(game, "InviteAndAction", "InvitationAndActionPopup(Clone)");
		Press(game, "InviteButton", "InvitationExplainPopup(Clone)");
		Press(game, "InvitationExplainOKButton", "InvitationPopup(Clone)");
		game.Send("InviteCodeInput", "Insert", code);
		game.Send("InviteSendButton", "OnClick");
	}

	[Fact]
	public void AnInviteCodeCountsOnceForItsOwner()
	{
		// The owner's folder is kept so the owner can be reopened later; the code is read while a
		// is the current game.
		string owner = Game.NewDataFolder();
		string code;
		using (Game a = NewPlayer(owner)) code = Saved.InviteCode;
		using (Game b = NewPlayer())
		{
			// Lower case first, then the original form. The second try must be refused as already
			// received, so matching ignores case and a player can use an invite only once.
			Invite(b, code.ToLowerInvariant());
			Assert.True(b.UntilScreen("招待コード受付完了"), b.Screen);
			b.Send("LeftButton", "OnClick");
			Invite(b, code);
			Assert.True(b.UntilScreen("すでに受け取り済みです"), b.Screen);
		}
		using (Game a = new Game(owner))
		{
			// Reopening the owner and loading Start brings the count from the server; it must be
			// exactly 1 after two submissions.
			a.Load("Start");
			Assert.True(a.Until(() => Saved.InvitedCount == 1), a.Screen);
		}
	}

	[Fact]
	public void AnUnknownInviteCodeIsRefused()
	{
		using (Game game = NewPlayer())
		{
			Invite(game, "NOSUCHCODE");
			Assert.True(game.UntilScreen("招待コードが間違っています"), game.Screen);
			// After a refused code, InviteeFlag must stay false.
			Assert.False(Saved.InviteeFlag);
		}
	}

	[Fact]
	public void AnActionReportIsPostedOnceADay()
	{
		using (Game game = NewPlayer())
		{
			game.Load("TopMenu");
			Tap(game, "InviteAndAction", "InvitationAndActionPopup(Clone)");
			Press(game, "ActionReportButton", "ActionInfoPpoup(Clone)");
			Press(game, "ActionInfoReportButton", "ActionReportPopup(Clone)");
			game.Send("ReportCommentInput", "Insert", "友だちに話しました");
			game.Send("ActionReportSendButton", "OnClick");
			// The first report raises the displayed count to 1; going back the same day shows the
			// already-posted message.
			Assert.True(game.UntilScreen("KusanoneNumText: label \"1\""), game.Screen);
			game.Send("ActionReportEndOKButton", "OnClick");
			Tap(game, "InviteAndAction", "InvitationAndActionPopup(Clone)");
			Press(game, "ActionReportButton", "ActionInfoPpoup(Clone)");
			Press(game, "ActionInfoReportButton", "本日の投稿は完了しています");
			game.Send("LeftButton", "OnClick");
			// The server refuses a second report that day even when the device forgets the first.
			Saved.ClearPostedKusanoneReportDate();
			// Calls the TopMenu handler directly, skipping the screens that show the device-side
			// refusal, so the refusal that follows can only come from the server's response.
			GameObject.Find("TopMenu").SendMessage("KusanoneReportBody", new ArrayList { "2", "again" });
			Assert.True(game.UntilScreen("本日の投稿は完了しています"), game.Screen);
			Assert.Equal(1, Saved.KusanoneCount);
		}
	}

	static string IssueHandoverCode(Game game)
	{
		// Issuing a code must set HandoverLock; the code is taken from the save data, not from the
		// screen.
		Tap(game, "HandOverCodeButton", "HandOverIDPopup(Clone)");
		game.Send("HandOverIssueButton", "OnClick");
		Assert.True(game.UntilScreen("HandOveringPopup(Clone)"), game.Screen);
		Assert.True(Saved.HandoverLock);
		return Saved.HandoverCode;
	}

	static void EnterHandoverCode(Game game, string code)
	{
		// Types the code and confirms with Yes on the check popup; callers wait for the outcome.
		Tap(game, "HandOverCodeButton", "HandOverIDPopup(Clone)");
		game.Send("HandOverIDInput", "Insert", code);
		game.Send("HandOveredButton", "OnClick");
		Assert.True(game.UntilScreen("HandOveredCheckPopup(Clone)"), game.Screen);
		game.Send("HandoveredYesButton", "OnClick");
	}

	[Fact]
	public void AHandoverCodeMovesThePlayerToAnotherDevice()
	{
		string code;
		int member;
		using (Game old = NewPlayer())
		{
			member = Saved.UserID;
			code = IssueHandoverCode(old);
			// Locked: the login path stops at the title.
			Assert.True(old.Until(() => { old.Send("Title", "Login"); return old.Screen.Contains("HandOverInputFirstPopup(Clone)"); }));
			// Even after FirstPlayButton on that popup, the old device is still on the title three
			// steps later.
			old.Send("FirstPlayButton", "OnClick");
			old.Run(3);
			Assert.Contains("scene: Title", old.Screen);
		}
		using (Game now = NewPlayer())
		{
			EnterHandoverCode(now, code);
			Assert.True(now.UntilScreen("データの引き継ぎが\\n完了しました。"), now.Screen);
			// The new device now carries the old player's UserID.
			Assert.Equal(member, Saved.UserID);
		}
	}

	[Fact]
	public void TheHandoverScreenRefusesAWrongCodeAndMovesThePlayerWithTheRightOne()
	{
		string code;
		int member;
		using (Game old = NewPlayer())
		{
			member = Saved.UserID;
			code = IssueHandoverCode(old);
		}
		string data = Game.NewDataFolder();
		// The new device uses its own named folder so it can be reopened with Game.Registered
		// afterwards.
		using (Game now = NewPlayer(data))
		{
			now.Load("Handover");
			now.Send("KeyInput", "Insert", "ZZZZ-ZZZZ");
			now.Send("DoHandoverButton", "OnClick");
			// A code that isn't issued is refused, and the device keeps its own UserID.
			Assert.True(now.UntilScreen("引き継ぎコードが間違っています"), now.Screen);
			Assert.NotEqual(member, Saved.UserID);
			now.Send("LeftButton", "OnClick");
			now.Load("Handover");
			now.Send("KeyInput", "Insert", code);
			now.Send("DoHandoverButton", "OnClick");
			Assert.True(now.UntilScreen("データの引き継ぎが\\n完了しました。"), now.Screen);
			// LeftButton is tapped until Title is the current scene, so the handover has finished
			// before this Game is disposed.
			Assert.True(now.Until(() => { now.Send("LeftButton", "OnClick"); return EngineHost.CurrentScene == "Title"; }));
		}
		// Reopening the folder must give the old player's UserID, so the handover lasts beyond the
		// Game that performed it.
		using (Game.Registered(data))
			Assert.Equal(member, Saved.UserID);
	}

	[Fact]
	public void CancellingUnlocksAndAWrongCodeIsRefused()
	{
		using (Game game = NewPlayer())
		{
			IssueHandoverCode(game);
			game.Send("HandoverCancelButton", "OnClick");
			Assert.True(game.UntilScreen("データ引き継ぎを\\n中止しました。"), game.Screen);
			// Cancelling clears HandoverLock, and the same device then has an unissued code
			// refused.
			Assert.False(Saved.HandoverLock);
			game.Send("LeftButton", "OnClick");
			EnterHandoverCode(game, "ZZZZ-ZZZZ");
			Assert.True(game.UntilScreen("引き継ぎコードが間違っています"), game.Screen);
		}
	}

	/// <summary>
	/// Eight hex characters from a new GUID give a fresh address on each call, so each registration
	/// uses a mail the server has not seen.
	/// </summary>
	static string NewMail() { return System.Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com"; }

	static void RegisterMail(Game game, string mail)
	{
		// Enters the mail and the fixed password twice, sends, confirms the summary with
		// LeftButton and waits for the mail-sent message. The mail handover test logs in with that
		// same password.
		Press(game, "HandOverMailButton", "HandOverPopup(Clone)");
		Press(game, "MailIDRegistButton", "MailIDRegistPopup(Clone)");
		game.Send("RegistMailInput", "Insert", mail);
		game.Send("RegistPassInput", "Insert", "abc12345");
		game.Send("RegistPassReInput", "Insert", "abc12345");
		game.Send("MailIDRegistSendButton", "OnClick");
		Assert.True(game.UntilScreen("登録内容の確認"), game.Screen);
		game.Send("LeftButton", "OnClick");
		Assert.True(game.UntilScreen("メールを送信しました"), game.Screen);
	}

	[Fact]
	public void AMailIdIsRegisteredAndMovesThePlayer()
	{
		string mail = NewMail();
		int member;
		using (Game old = NewPlayer())
		{
			member = Saved.UserID;
			RegisterMail(old, mail);
		}
		using (Game now = NewPlayer())
		{
			Press(now, "HandOverMailButton", "HandOverPopup(Clone)");
			Press(now, "MailIDHandoverButton", "MailIDHandoverPopup(Clone)");
			now.Send("HandoverMailInput", "Insert", mail);
			now.Send("HandoverPassInput", "Insert", "wrongpass1");
			now.Send("MailIDHandoverStartButton", "OnClick");
			// The wrong password is refused and the UserID is unchanged.
			Assert.True(now.UntilScreen("パスワードが違います"), now.Screen);
			Assert.NotEqual(member, Saved.UserID);
			// RightButton closes the refusal, and Run(5) lets the screen settle before the retry
			// with the registered password.
			now.Send("RightButton", "OnClick");
			now.Run(5);
			Press(now, "HandOverMailButton", "HandOverPopup(Clone)");
			Press(now, "MailIDHandoverButton", "MailIDHandoverPopup(Clone)");
			now.Send("HandoverMailInput", "Insert", mail);
			now.Send("HandoverPassInput", "Insert", "abc12345");
			now.Send("MailIDHandoverStartButton", "OnClick");
			Assert.True(now.UntilScreen("データの引き継ぎが\\n完了しました。"), now.Screen);
			Assert.Equal(member, Saved.UserID);
		}
	}

	[Fact]
	public void AnIdRegisteredOverAnotherAsksToLinkThisPhonesDataToIt()
	{
		using (Game game = NewPlayer())
		{
			RegisterMail(game, NewMail());
			// Back at the title, whose check finds the phone's data linked to that ID.
			int checks = game.Log.ToString().Split("Response[account_check").Length;
			game.Send("LeftButton", "OnClick");
			Assert.True(game.Until(() => game.Log.ToString().Split("Response[account_check").Length > checks));
			string mail = NewMail();
			RegisterMail(game, mail);
			// Here LeftButton confirms the registration summary and brings up the overwrite
			// notice. That popup's left button, addressed by full path, accepts the link, and the
			// result names the new mail.
			Press(game, "LeftButton", "上書きで登録されています");
			game.Send("PopupRoot/TwoButtonPopup(Clone)/LeftButton", "OnClick");
			Assert.True(game.UntilScreen("ナイトメアID(" + mail + ")に登録しました"), game.Screen);
		}
	}

	[Fact]
	public void TheSupportMailOpensWithTheInquiryCode()
	{
		using (Game game = NewPlayer())
		{
			game.Load("TopMenu");
			Tap(game, "Option", "OptionPopup(Clone)");
			game.Run(1);
			Press(game, "OptionEmailButton", "OptionEmailButton");
			// The mail opening shows up only in the log, which must hold support_usercode with the
			// UserID zero-padded to 8 digits, for example 42 as 00000042.
			Assert.True(game.Until(() => game.Log.ToString().Contains("support_usercode=" + Saved.UserID.ToString("D8"))), game.Log.ToString());
		}
	}
}
