/*
 * Drives the game's start-up and login flow end to end through the Game harness: it loads scenes,
 * sends button messages and waits on the log text or the screen text. Said looks for a request or
 * response marker in the log. Then runs a callback once a coroutine ends, so a test can poll a
 * flag. FreeUrl gives a loopback address with nothing listening, which makes requests to it fail.
 * Game.Server.Maintenance and MFRequest.BaseURL are static and outlive each Game, so the
 * maintenance and retry tests put them back in finally blocks.
 */
using System;
using System.Collections;
using Obnedor;
using UnityEngine;
using Xunit;
using static Game;

public class LoginTests
{
	/// <summary>
	/// Matches anywhere in the game's whole log text, so it cannot tell which step wrote the
	/// marker, only that one did.
	/// </summary>
	static bool Said(Game game, string text) { return game.Log.ToString().Contains(text); }

	/// <summary>
	/// Yielding the inner coroutine makes Unity run it to its end before after is called, whatever
	/// the request's outcome; callers set a flag in after and poll it with Until.
	/// </summary>
	static IEnumerator Then(IEnumerator first, Action after) { yield return first; after(); }

	/// <summary>The address of a port on this machine that nothing listens on.</summary>
	static string FreeUrl()
	{
		// Port 0 lets the OS pick a free port. Stopping the listener right away leaves that port
		// with nothing listening, so a connection to the returned address is refused.
		System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		free.Start();
		string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		return url;
	}

	/// <summary>Changes the player's free items on the server, as the debug screen does.</summary>
	static void DebugStatus(Game game, string param)
	{
		// The request runs as a coroutine, which needs a component on a GameObject; each call
		// makes a fresh one.
		MFRequest request = MFRequest.AttachRequest(new GameObject("DebugStatus"));
		bool done = false;
		request.StartCoroutine(Then(request.StartRequest("debug_status", param), () => done = true));
		// If Until gives up before done is set, the test fails here rather than going on without
		// the server-side change.
		Assert.True(game.Until(() => done));
	}

	[Fact]
	public void ANewPlayerRegistersOnceAndLogsInToTheTopMenuWithTheServersCounts()
	{
		// Both Game instances below use this folder, so the second start sees what the first one
		// saved.
		string data = Game.NewDataFolder();
		int member;
		using (Game game = new Game(data))
		{
			game.Load("Start");
			Assert.True(game.UntilScreen("AgreeButton"), game.Screen);
			game.Send("AgreeButton", "OnClick");
			// Registration is checked only after account_check answers, which assumes user_regist
			// has already been logged by then on a first start with no account.
			Assert.True(game.Until(() => Said(game, "Response[account_check]")), game.Log.ToString());
			Assert.True(Said(game, "Response[user_regist]"));
			// The id is kept to compare after the relaunch; 0 would mean no id was stored.
			member = DataManager.GetDataManager().systemSaveData.UserID;
			Assert.NotEqual(0, member);
			game.Send("TouchButton", "OnClick");
			Assert.True(game.UntilScreen("FirstPlayButton"), game.Screen);
			game.Send("FirstPlayButton", "OnClick");
			Assert.True(game.Until(() => EngineHost.CurrentScene != "Title"));
		}
		// A second Game on the same data folder acts as a relaunch of the app.
		using (Game again = new Game(data))
		{
			again.Load("Start");
			Assert.True(again.Until(() => Said(again, "Response[account_check]")), again.Log.ToString());
			// No user_regist anywhere in the new log shows the saved account was reused instead of
			// being registered again.
			Assert.False(Said(again, "user_regist"));
			Assert.Equal(member, DataManager.GetDataManager().systemSaveData.UserID);
			// Sets the server's counts to 7 crystals and 2 pockets before the top menu is reached;
			// the asserts below read these values back from the screen.
			DebugStatus(again, "&crystal=7&pocket=2");
			again.Send("TouchButton", "OnClick");
			// A player without an autosave starts the story; its menu button leads to the top menu.
			Assert.True(again.Until(() => Engine() != null && Engine().hasStarted && Engine().actor.isStopUntilTouch, 120), again.Screen);
			again.Send("GameMain", "G_ExitButton");
			again.Send("LeftButton", "OnClick");
			Assert.True(again.UntilScreen("TopMenu/Counter/crystal: label \"7\""), again.Screen);
			// With 2 pockets, Wing1 shows as enabled and Wing3 does not.
			Assert.Contains("Pocket/Wing1/Enabled", again.Screen);
			Assert.DoesNotContain("Pocket/Wing3/Enabled", again.Screen);
		}
	}

	[Fact]
	public void InMaintenanceThePopupShowsAndItsInfoButtonLeadsToSplash()
	{
		using (Game game = new Game())
		{
			// The flag is static server state, so the finally below clears it even when an assert
			// throws, keeping later tests out of maintenance.
			Game.Server.Maintenance = true;
			try
			{
				// Marks the terms as already accepted, so Start skips the agree screen that the
				// first test has to tap through.
				PlayerPrefs.SetInt("termsCheck", 1);
				game.Load("Start");
				Assert.True(game.UntilScreen("ただいまメンテナンス中です"), game.Screen);
				Assert.False(Said(game, "user_regist"));
				// A second of game time passes before each popup tap, as in the other popup tests
				// here.
				game.Run(1);
				game.Send("LeftButton", "OnClick");
				Assert.True(game.Until(() => EngineHost.CurrentScene == "Splash"), game.Screen);
				// The harness logs opened addresses with a "[url] " prefix, so this checks that
				// the maintenance info page was opened.
				Assert.True(Said(game, "[url] " + DataManager.URL_MaintenanceInfo));
			}
			finally { Game.Server.Maintenance = false; }
		}
	}

	[Fact]
	public void WithTheServerGoneTheNetworkErrorPopupLeadsBackToSplash()
	{
		using (Game game = new Game())
		{
			PlayerPrefs.SetInt("termsCheck", 1);
			game.Load("Start");
			Assert.True(game.Until(() => Said(game, "Response[account_check]")), game.Log.ToString());
			game.Load("TopMenu");
			Assert.True(game.Until(() => Said(game, "chapterEV_flow2")));
			game.Run(1);
			// Closes the top menu's first-visit popup so that the Shop button can be tapped.
			game.Send("PopupRoot/TwoButtonPopupLeft(Clone)/LeftButton", "OnClick");
			// From here on, requests go to a port with nothing listening, so the shop's request
			// fails with the network error popup.
			MFRequest.BaseURL = FreeUrl();
			game.Send("Shop", "OnClick");
			Assert.True(game.UntilScreen("通信エラーが発生しました"), game.Screen);
			game.Run(1);
			game.Send("LeftButton", "OnClick");
			Assert.True(game.Until(() => EngineHost.CurrentScene == "Splash"), game.Screen);
		}
	}

	[Fact]
	public void ARequestGivenAnUnreadableReplyOrTimedOutIsSentAgain()
	{
		using (Game game = Registered())
		{
			// A server that first answers with a broken reply, then holds its answer past the request's timeout.
			string url = FreeUrl();
			System.Net.HttpListener server = new System.Net.HttpListener();
			server.Prefixes.Add(url + "/");
			server.Start();
			System.Threading.ManualResetEvent timedOut = new System.Threading.ManualResetEvent(false);
			// Counts requests: the 1st gets an HTML body, the 2nd is held until the client has
			// given up, and the 3rd and later get a valid JSON reply.
			int received = 0;
			// A background thread does not keep the process alive if the loop is still blocked
			// when the test ends.
			new System.Threading.Thread(() =>
			{
				try
				{
					while (true)
					{
						// GetContext blocks until a request comes in; closing the listener in the
						// finally makes it throw, and the empty catch ends the thread.
						System.Net.HttpListenerContext ctx = server.GetContext();
						received++;
						// The reply to the 2nd request waits on timedOut, which the test thread
						// sets only after it sees the request Aborted, so that reply goes out
						// after the client has timed out.
						if (received == 2) timedOut.WaitOne();
						byte[] body = System.Text.Encoding.UTF8.GetBytes(received == 1 ? "<html>busy</html>" : "{\"request\":\"debug_status\",\"response\":\"2000\",\"data\":{}}");
						ctx.Response.OutputStream.Write(body, 0, body.Length);
						ctx.Response.Close();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
			try
			{
				MFRequest.BaseURL = url;
				MFRequest request = MFRequest.AttachRequest(new GameObject("Retried"));
				bool done = false;
				request.StartCoroutine(Then(request.StartRequest("debug_status"), () => done = true));
				// Each poll also releases the held reply once the request reports Aborted; 300
				// gives this slower path a larger limit than the default.
				Assert.True(game.Until(() => { if (request.state == MFRequest.State.Aborted) timedOut.Set(); return done; }, 300));
				// Three requests: the unreadable reply, the timed-out one and the retry that
				// succeeds. The last one leaves no error type and the Recived state.
				Assert.Equal(3, received);
				Assert.Equal(MFRequestErrorType.Non, request.requestData.errorType);
				Assert.Equal(MFRequest.State.Recived, request.state);
			}
			finally
			{
				// Setting the event first lets a handler that is still held finish before the
				// listener closes. BaseURL goes back to the harness server for later tests.
				timedOut.Set();
				server.Close();
				MFRequest.BaseURL = Game.Server.BaseUrl;
			}
		}
	}

	[Fact]
	public void ADayAfterTheTitleWasLastSeenTheTopMenuSendsThePlayerBackToIt()
	{
		using (Game game = new Game())
		{
			PlayerPrefs.SetInt("termsCheck", 1);
			game.Load("Start");
			Assert.True(game.Until(() => Said(game, "Response[account_check]")), game.Log.ToString());
			// The title was last seen yesterday before 04:00.
			typeof(SystemSaveData).GetField("SuccessRequestDate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.SetValue(DataManager.GetDataManager().systemSaveData, DateTime.Now.AddDays(-1).ToString("yyyyMMdd") + "03");
			// SuccessRequestDate is private, so reflection sets it to yesterday's date as yyyyMMdd
			// with "03" appended.
			game.Load("TopMenu");
			// The first visit's added-episode notice comes first.
			Assert.True(game.UntilScreen("新しいエピソードが追加されました"), game.Screen);
			game.Run(1);
			game.Send("LeftButton", "OnClick");
			Assert.True(game.UntilScreen("１日が経過しました"), game.Screen);
			game.Run(1);
			// The right button accepts the return to the title; afterwards the save no longer asks
			// for a forced return there.
			game.Send("RightButton", "OnClick");
			Assert.True(game.Until(() => EngineHost.CurrentScene == "Title"), game.Screen);
			Assert.False(DataManager.GetDataManager().systemSaveData.isForceGoTitle());
		}
	}
}
