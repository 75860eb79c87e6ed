/*
 * Drives whole game sessions to check the shop, wing spending at the chapter gate, crystal
 * unlocks, the item counters and the daily wing refill. Each test starts a registered player with
 * NewPlayer, moves between scenes with Load and the Tap, Press and Ok helpers, and waits on text
 * in game.Screen. Server-side counts are read and written by reflection through ServerPlayer, Get
 * and Set. A test can therefore seed Pocket, Stock or crystal values and then enter MyRoom so the
 * client picks them up. Client-side counts come from the DataManager singleton's limiterItems.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using Obnedor;
using UnityEngine;
using Xunit;
using static Game;

public class ShopTests
{
	/// <summary>
	/// Not cached: each access goes through GetDataManager again, so no reference is held across
	/// Game instances.
	/// </summary>
	static DataManager Data { get { return DataManager.GetDataManager(); } }
	static LimiterItems Items { get { return Data.limiterItems; } }

	// A new player: terms accepted, registered, on the title.
	static Game NewPlayer(string data = null)
	{
		// Registration counts as done once the server has given a nonzero UserID; Run(2) then
		// advances the game a little further before the caller takes over.
		Game game = new Game(data);
		game.PlaceChapter1();
		game.Load("Start");
		Assert.True(game.UntilScreen("AgreeButton"), game.Screen);
		game.Send("AgreeButton", "OnClick");
		Assert.True(game.Until(() => Data.systemSaveData.UserID != 0));
		game.Run(2);
		return game;
	}

	// The server's record of this device's player (the server keeps it in memory); fields are set under its lock.
	static object ServerPlayer(Game game)
	{
		// Goes through the server's private "game" field, then that object's private "devices"
		// dictionary.
		object state = typeof(GameServer.Server).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.Server);
		IDictionary devices = (IDictionary)state.GetType().GetField("devices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(state);
		// The dictionary key is the device UUID in this Game's data folder; Trim drops surrounding
		// whitespace such as a trailing newline, which would not match the key.
		return devices[File.ReadAllText(Path.Combine(game.Data, "framework_uuid.txt")).Trim()];
	}

	/// <summary>
	/// The field is a public field of the player record, such as Pocket, Stock or PaidCrystal;
	/// callers cast the boxed result to that field's type.
	/// </summary>
	static object Get(Game game, string field) { object p = ServerPlayer(game); return p.GetType().GetField(field).GetValue(p); }

	static void Set(Game game, string field, object value)
	{
		object p = ServerPlayer(game);
		// Locks the same server state object that ServerPlayer reflects into, so the write is
		// serialized with server code that locks it. FieldInfo.SetValue throws on a value of the
		// wrong type, so DailyWingDay gets a string and the counts get ints.
		lock (typeof(GameServer.Server).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.Server))
			p.GetType().GetField(field).SetValue(p, value);
	}

	// Taps until the screen shows the expected text (buttons are inert until their scene is ready).
	static void Tap(Game game, string button, string expect)
	{
		// Each poll sends OnClick again, so a tap that lands before the button is live is just
		// repeated. The screen dump becomes the failure message.
		Assert.True(game.Until(() => { game.Send(button, "OnClick"); return game.Screen.Contains(expect); }), game.Screen);
	}

	// A popup's button: one tap.
	static void Press(Game game, string button, string expect)
	{
		// Sent only once, because a repeated tap on a popup button could act twice.
		game.Send(button, "OnClick");
		Assert.True(game.UntilScreen(expect), game.Screen);
	}

	static void Ok(Game game)
	{
		// Dismisses a two-button popup with its left button, then waits until no TwoButtonPopup is
		// left on screen.
		game.Send("LeftButton", "OnClick");
		Assert.True(game.Until(() => !game.Screen.Contains("TwoButtonPopup")));
	}

	/// <summary>
	/// The gate counts as open only when the header flag is set and no UseWingOperation object is
	/// left in the scene.
	/// </summary>
	static bool GateOpen { get { return PastHeader && Object.FindObjectsOfType(typeof(UseWingOperation)).Length == 0; } }

	// main_status on entering the room, with its counts applied.
	static void MyRoom(Game game)
	{
		game.Load("MyRoom");
		// Waits for the loading Indicator to go. Tests call this after Set so seeded server values
		// reach the client, and again after spending to compare with Get.
		Assert.True(game.Until(() => !game.Screen.Contains("Indicator")));
		game.Run(2);
	}

	// Story from the start to the chapter header of the first choice's branch.
	static void ToChapterHeader(Game game)
	{
		game.Load("GameMain");
		for (int i = 0; i < 2; i++)
		{
			// Each of the two passes waits until the engine exists, has started, and its actor is
			// stopped awaiting a touch, then touches once.
			Assert.True(game.Until(() => Engine() != null && Engine().hasStarted && Engine().actor.isStopUntilTouch), game.Log.ToString());
			game.Send("TouchPanel", "OnClick");
		}
		// Waits for exactly two choice objects before clicking the one returned first.
		Assert.True(game.Until(() => Object.FindObjectsOfType(typeof(OneColumnSelection)).Length == 2));
		((Component)Object.FindObjectsOfType(typeof(OneColumnSelection))[0]).gameObject.SendMessage("OnClick");
	}

	/// <summary>
	/// Tests treat the presence of this system flag as the story being past the chapter header; it
	/// must be absent while the wing prompt is showing.
	/// </summary>
	static bool PastHeader { get { return ScenarioEngine.SaveData.system.flags.ContainsKey("_se_cp_1020"); } }

	[Fact]
	public void ShopListsTheKnownItemsWithStorePricesAndExplanations()
	{
		using (Game game = NewPlayer())
		{
			game.Load("Shop");
			// Waiting on the last wing item's price means the list is built before the others are
			// checked; WingItem1's label holds two prices on separate lines.
			Assert.True(game.UntilScreen("WingItem4/PRICE: label \"¥4800\""), game.Screen);
			Assert.Contains("WingItem1/PRICE: label \"¥300\\n¥100\"", game.Screen);
			Assert.Contains("WingItem2/Item102: sprite shop_item_102", game.Screen);
			// The crystal items live on their own tab, so CrystalTab is tapped until the second
			// crystal price shows.
			Tap(game, "CrystalTab", "CrystalItem2/PRICE: label \"¥900\"");
			Tap(game, "CrystalItemExplain1", "ShopItemExplainPopup(Clone)/Item5: label \"クリスタル１コ");
		}
	}

	[Fact]
	public void BuyingWingPackOrFreePassIsCancelledAndGrantsNothing()
	{
		using (Game game = NewPlayer())
		{
			game.Load("Shop");
			foreach (string item in new[] { "WingItem2", "WingItem4" })
			{
				// Each purchase must end in the cancellation message and be dismissed before the
				// next item is tried.
				Tap(game, item, "購入手続きが\\nキャンセルされました");
				Ok(game);
			}
			Assert.Equal(0, Items.StockWingNum);
			Assert.False(Items.FreeWing);
			Assert.Equal(0, (int)Get(game, "Stock"));
			Assert.False((bool)Get(game, "FreePath"));
			// The log shows the client sent shop_ispurchase, yet neither the client nor the server
			// record gained stock or the free pass.
			Assert.Contains("\"request\":\"shop_ispurchase\"", game.Log.ToString());
		}
	}

	[Fact]
	public void BuyingCrystalsIsCancelledAndGrantsNothing()
	{
		using (Game game = NewPlayer())
		{
			game.Load("Shop");
			// The wing list has to be up first so that the crystal tab tap lands on a built shop.
			Assert.True(game.UntilScreen("WingItem4/PRICE"), game.Screen);
			Tap(game, "CrystalTab", "CrystalItem1/PRICE");
			Tap(game, "CrystalItem1", "購入手続きが\\nキャンセルされました");
			Assert.Equal(0, Items.CrystalNum);
			Assert.Equal(0, (int)Get(game, "PaidCrystal"));
		}
	}

	[Fact]
	public void RestoreFromTheOptionRingFindsNothing()
	{
		using (Game game = NewPlayer())
		{
			game.Load("TopMenu");
			Tap(game, "Option", "OptionRestoreButton");
			// One step lets the option ring finish appearing before the single press on restore.
			game.Run(1);
			Press(game, "OptionRestoreButton", "お渡ししていない\\nアイテムはありません。");
		}
	}

	[Fact]
	public void PocketWingIsSpentAtTheChapterHeaderAndTheServerAgrees()
	{
		using (Game game = NewPlayer())
		{
			ToChapterHeader(game);
			// A new player holds 4 pocket wings, so the prompt shows 4 going to 3, and the flag is
			// still unset while it waits.
			Assert.True(game.UntilScreen("PocketNum: label \"4⇒[FF0000]3[FFFFFF]\""), game.Screen);
			Assert.False(PastHeader);
			Press(game, "UseWingButton", "CompleteUseWingPopup(Clone)/PocketNum: label \"3枚\"");
			game.Send("CompleteUseWingButton", "OnClick");
			Assert.True(game.Until(() => GateOpen));
			// Entering MyRoom syncs, after which both the server Pocket and the client WingNum are
			// 3.
			MyRoom(game);
			Assert.Equal(3, (int)Get(game, "Pocket"));
			Assert.Equal(3, Items.WingNum);
		}
	}

	[Fact]
	public void AutomaticUseSpendsPocketWingsBeforeStockWings()
	{
		using (Game game = NewPlayer())
		{
			// Seeds 1 pocket and 2 stock wings; MyRoom pulls them into the client before auto use
			// is switched on.
			Set(game, "Pocket", 1);
			Set(game, "Stock", 2);
			MyRoom(game);
			Tap(game, "ChangeWingSettingButton", "WingAutoButton");
			// The NoticeOFF label showing confirms the toggle; the saved AutoUseWing flag is
			// checked as well.
			Tap(game, "WingAutoButton", "NoticeOFF: label");
			Assert.True(Data.systemSaveData.AutoUseWing);
			ToChapterHeader(game);
			// With auto use on, the gate opens with no popup. The one wing comes from the pocket
			// (1 to 0), while stock stays 2 on both client and server.
			Assert.True(game.Until(() => GateOpen), game.Screen);
			Assert.Equal(0, Items.WingNum);
			Assert.Equal(2, Items.StockWingNum);
			MyRoom(game);
			Assert.Equal(0, (int)Get(game, "Pocket"));
			Assert.Equal(2, (int)Get(game, "Stock"));
		}
	}

	[Fact]
	public void StockWingIsSpentWhenThePocketIsEmpty()
	{
		using (Game game = NewPlayer())
		{
			Set(game, "Pocket", 0);
			Set(game, "Stock", 1);
			MyRoom(game);
			ToChapterHeader(game);
			// With the pocket empty, the gate asks for a stock wing instead and shows 1 going to
			// 0.
			Assert.True(game.UntilScreen("UseStockWingPopup(Clone)/StockNum: label \"1⇒[FF0000]0"), game.Screen);
			Press(game, "UseStockWingButton", "CompleteUseStockWingPopup(Clone)/StockNum: label \"0枚\"");
			game.Send("CompleteUseStockWingButton", "OnClick");
			Assert.True(game.Until(() => GateOpen));
			MyRoom(game);
			Assert.Equal(0, (int)Get(game, "Stock"));
		}
	}

	[Fact]
	public void WithoutWingsBuyingOneIsCancelledAndTheStoryStaysBehindTheGate()
	{
		using (Game game = NewPlayer())
		{
			Set(game, "Pocket", 0);
			MyRoom(game);
			ToChapterHeader(game);
			// With pocket 0 and the new player's stock of 0, the gate offers to buy a wing instead
			// of spending one.
			Assert.True(game.UntilScreen("BuyOneWingButton"), game.Screen);
			Press(game, "BuyOneWingButton", "購入手続きが\\nキャンセルされました");
			Ok(game);
			// After the cancelled purchase, Ok returns to the buy popup, the flag stays unset and
			// no stock is granted.
			Assert.True(game.UntilScreen("BuyWingPopup(Clone)/BuyOneWingButton"), game.Screen);
			Assert.False(PastHeader);
			Assert.Equal(0, (int)Get(game, "Stock"));
		}
	}

	[Fact]
	public void CrystalUnlockSpendsFreeCrystalsBeforePaidAndTheServerAgrees()
	{
		string data = Game.NewDataFolder();
		// The first Game registers on a shared data folder and seeds 3 free and 10 paid crystals.
		// The second Game reads the same UUID file, so it is the same device to the server.
		using (Game first = NewPlayer(data))
		{
			Set(first, "FreeCrystal", 3);
			Set(first, "PaidCrystal", 10);
		}
		// A later start: the save data is at its current version, which keeps paid and free crystals apart.
		using (Game game = new Game(data))
		{
			game.Load("Start");
			Assert.True(game.UntilScreen("scene: Title"));
			MyRoom(game);
			// The counter shows the sum, 3 + 10 = 13.
			Assert.Contains("CrystalNum: label \"13\"", game.Screen);
			game.Load("CrystalRoom");
			// Bonus6 costs 10 and free crystals go first: the 3 free ones are spent and 7 paid,
			// leaving 10 − 7 = 3 paid. The server values after MyRoom must match.
			Tap(game, "Bonus6", "必要クリスタル数：10");
			Ok(game);
			Assert.True(game.UntilScreen("Bonus6/Opened"), game.Screen);
			Assert.True(Items.ReadBack);
			Assert.Equal(0, Items.FreeCrystalNum);
			Assert.Equal(3, Items.PaidCrystalNum);
			MyRoom(game);
			Assert.Equal(0, (int)Get(game, "FreeCrystal"));
			Assert.Equal(3, (int)Get(game, "PaidCrystal"));
			Assert.True(Items.ReadBack);
		}
	}

	[Fact]
	public void CrystalRoomRefusesWithTooFewCrystalsOffersTheShopAndKeepsEpisodesForAfterTheStory()
	{
		using (Game game = NewPlayer())
		{
			game.Load("CrystalRoom");
			// Bonus8 is refused until the main story is cleared, and Bonus1 for too few crystals;
			// Ok on the second popup leads to the Shop scene.
			Tap(game, "Bonus8", "本編のクリアが必要です");
			Ok(game);
			Press(game, "Bonus1", "クリスタルが足りません");
			Ok(game);
			Assert.True(game.UntilScreen("scene: Shop"));
			Assert.False(Items.isOpenSaveSlot(0));
		}
	}

	[Fact]
	public void CountersShowWingsAndPaidAndFreeCrystals()
	{
		using (Game game = NewPlayer())
		{
			// 5 free + 2 paid show as 7 in MyRoom and on the shop counter; CrystalInfo splits that
			// back into 2 paid and 5 free. The pocket's 4 is a new player's starting count.
			Set(game, "FreeCrystal", 5);
			Set(game, "PaidCrystal", 2);
			MyRoom(game);
			Assert.Contains("PocketWingNum: label \"4\"", game.Screen);
			Assert.Contains("CrystalNum: label \"7\"", game.Screen);
			game.Load("Shop");
			Assert.True(game.UntilScreen("Counter/crystal: label \"7\""), game.Screen);
			Tap(game, "CrystalInfo", "PayCrystalCount: label \"2\"");
			Assert.Contains("FreeCrystalCount: label \"5\"", game.Screen);
		}
	}

	[Fact]
	public void DailyWingRefillIsAnnounced()
	{
		using (Game game = NewPlayer())
		{
			// A pocket of 2 and a DailyWingDay long past make entering MyRoom a new day, so the
			// refill message shows and the pocket goes from 2 to 3.
			Set(game, "Pocket", 2);
			Set(game, "DailyWingDay", "20000101");
			game.Load("MyRoom");
			Assert.True(game.UntilScreen("今日の分の羽根が補充されました。"), game.Screen);
			Assert.Contains("PocketWingNum: label \"3\"", game.Screen);
		}
	}
}
