// Stand-in for the game's API server: one answer per request code (f), computed from the
// player's state and the request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	partial class Game
	{
		public ResourceFiles Resources;

		static Reply Ok(object data) { return new Reply("2000", data); }

		/// <summary>The value unescaped, as a form body carries it.</summary>
		static string Get(Dictionary<string, string> form, string key)
		{
			string v;
			return form.TryGetValue(key, out v) ? Unescape(v) : "";
		}

		static Dictionary<string, object> Data(params object[] pairs)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			for (int i = 0; i < pairs.Length; i += 2) d[(string)pairs[i]] = pairs[i + 1];
			return d;
		}

		public bool HasCampaignImage(string image)
		{
			return campaigns.AsArray().Any(c => (string)c["campaign_image"] == image);
		}

		public Reply Handle(string f, string uuid, Dictionary<string, string> form, string root)
		{
			Player p;
			devices.TryGetValue(uuid, out p);
			Mail mail;
			mails.TryGetValue(Get(form, "handover_id"), out mail);
			switch (f)
			{
				case "user_regist": return Ok(UserData(Register(uuid), false));
				// No data: the device has no player (new, or its player moved to another device).
				case "main_status": return p == null ? new Reply("2000", null) : MainStatus(p, form);
				case "main_news": return Ok(Keyed(news.AsArray().Where(n => string.CompareOrdinal((string)n["release_time"], Now) <= 0)));
				case "resource_list": return Ok(Resources.List(root));
				case "shop_list": return Ok(Keyed(shop.AsArray()));
				case "present_campaignlist":
					return Ok(Keyed(campaigns.AsArray().Select(c => Data("enable_flg", Int(c["enable_flg"]), "campaign_image", (string)c["campaign_image"], "campaign_id", (string)c["campaign_id"]))));
				case "account_check":
					// The mail ID this device signed in with, the data linked to that ID, and the ID this device's data was
					// linked to (the link may since have gone to other data).
					string signedIn = SignedIn(uuid);
					Player idData = signedIn == null ? null : mails[signedIn].Player;
					bool social = p != null && p.MailId != null;
					return Ok(Data("mailid_regist", signedIn != null ? 1 : 0, "mailid_address", signedIn ?? "", "gamedata_link", idData != null ? 1 : 0,
						"socialid_link", social ? 1 : 0, "socialid_link_enable", Linked(p) ? 1 : 0,
						"equal_flg", social && string.Equals(p.MailId, signedIn, StringComparison.OrdinalIgnoreCase) ? 1 : 0,
						// This device's data was set up before the ID's data, so it is not a fresh start.
						"beforesetting", p != null && idData != null && p.Member < idData.Member ? 1 : 0));
				case "handover_regist":
					return HandoverTo(uuid, HandoverOwner(form), null);
				case "handover_mailregist":
					if (mail != null && mail.Player != null && mail.Pass != Get(form, "handover_pass")) return new Reply("5144", null, "パスワードが違います。");
					return HandoverTo(uuid, mail == null ? null : mail.Player, "5143", Get(form, "handover_id"));
				case "handover_autoregist":
					// No password: only the ID this device has signed in with.
					bool own = string.Equals(SignedIn(uuid), Get(form, "handover_id"), StringComparison.OrdinalIgnoreCase);
					return HandoverTo(uuid, mail == null || !own ? null : mail.Player, "5143");
				case "handover_accountregist":
					Player owner = HandoverOwner(form);
					if (owner != null && mail == null) return new Reply("5143", null, "メールIDが見つかりません。");
					if (Linked(owner)) return new Reply("5142", null, "引き継ぎ元にメールIDが登録されています。");
					if (owner != null) Link(Get(form, "handover_id"), owner);
					return HandoverTo(uuid, owner, null);
				case "account_addchange":
					return Ok(Data("addchange_regist", AddChange(Get(form, "old_mail_id"), Get(form, "new_mail_id"), Get(form, "old_mail_pass"))));
				case "account_passreset":
					return Ok(Data("passreset_regist", mail != null ? 0 : 1));
			}
			if (p == null) return new Reply("5001", null, "ユーザー登録がありません。");
			switch (f)
			{
				case "user_inquirycode": return Ok(Data("inquirycode", p.Member.ToString("D8")));
				case "present_history": return Ok(Keyed(p.History));
				case "present_registcode": return RegistCode(p, Get(form, "presentcode"));
				case "main_invite": return Invite(p, Get(form, "invite_code").Trim().ToUpperInvariant());
				case "kusanone_regist": return Kusanone(p, Int(Get(form, "count")), Get(form, "debug_nolimit_today") == "1");
				case "handover_code":
					p.HandoverCode = NewCode(4) + "-" + NewCode(4);
					return Ok(Data("handover_code", p.HandoverCode));
				case "account_regist":
					string id = Get(form, "handover_id");
					if (mails.ContainsKey(id)) return Ok(Data("mailid_regist", 1));
					mails[id] = new Mail { Pass = Get(form, "handover_pass") };
					signIns[uuid] = id;
					// Data linked to another ID stays so until the device asks to link it here (account_linkset).
					if (!Linked(p)) Link(id, p);
					return Ok(Data("mailid_regist", 0));
				case "account_linkset":
					if (!string.Equals(SignedIn(uuid), Get(form, "nmp_id"), StringComparison.OrdinalIgnoreCase)) return Ok(Data("account_linkset", 1));
					Link(Get(form, "nmp_id"), p);
					return Ok(Data("account_linkset", 0));
				case "shop_ispurchase":
					JsonNode item = shop.AsArray().FirstOrDefault(i => (string)i["item_id"] == Get(form, "item_id"));
					if (item == null) return new Reply("4170", Data("is_purchase", 0), "このアイテムは販売していません。");
					if (Int(item["freepath"]) != 0 && p.FreePath) return new Reply("4171", Data("is_purchase", 0), "フリーパスは購入済みです。");
					return Ok(Data("is_purchase", 1));
				case "debug_status": return DebugStatus(p, form);
				case "debug_kusanone":
					if (form.ContainsKey("kusanone_count")) p.KusanoneCount = Math.Max(0, Int(form["kusanone_count"]));
					if (form.ContainsKey("invite_count")) p.InvitedCount = Math.Max(0, Int(form["invite_count"]));
					return Ok(UserData(p, false));
			}
			return new Reply("4000", null, "unknown request: " + f);
		}

		/// <summary>The queue is applied before the counts are answered, so they include its spends.</summary>
		Reply MainStatus(Player p, Dictionary<string, string> form)
		{
			Dictionary<string, object> done = new Dictionary<string, object>();
			if (form.ContainsKey("queue"))
				foreach (JsonNode q in JsonNode.Parse(Unescape(form["queue"])).AsArray()) done[(string)q["transaction_id"]] = Apply(p, q);
			if (form.ContainsKey("savedata")) p.Savedata = form["savedata"];
			int gain = DailyWing(p);
			Dictionary<string, object> d = UserData(p, false);
			d["gain_daily_wing"] = gain;
			d["consume_queue"] = done;
			return Ok(d);
		}

		Player HandoverOwner(Dictionary<string, string> form)
		{
			string code = Get(form, "handover_code").Trim().ToUpperInvariant();
			return code.Length == 0 ? null : players.Find(x => x.HandoverCode == code);
		}

		/// <summary>Moves the player to this device (signed in with the mail ID, if one is given) and hands back its last
		/// posted save data.</summary>
		Reply HandoverTo(string uuid, Player p, string notFound, string mailId = null)
		{
			if (p == null && notFound != null) return new Reply(notFound, null, "メールIDが見つかりません。");
			if (p == null) return new Reply("4141", null, "引き継ぎコードが間違っています。");
			MoveTo(p, uuid);
			if (mailId != null) signIns[uuid] = mailId;
			return Ok(UserData(p, true));
		}

		int AddChange(string oldId, string newId, string pass)
		{
			Mail m;
			if (!mails.TryGetValue(oldId, out m)) return 1;
			if (m.Pass != pass) return 2;
			if (mails.ContainsKey(newId)) return 3;
			mails.Remove(oldId);
			mails[newId] = m;
			if (m.Player != null) m.Player.MailId = newId;
			foreach (string device in signIns.Keys.ToList())
				if (string.Equals(signIns[device], oldId, StringComparison.OrdinalIgnoreCase)) signIns[device] = newId;
			return 0;
		}

		/// <summary>Campaign codes give free items only: pocket wings (100) and free crystals (101).</summary>
		Reply RegistCode(Player p, string presentcode)
		{
			JsonNode request = null;
			try { request = JsonNode.Parse(presentcode); } catch (System.Text.Json.JsonException) { }
			string id = request?["campaign"]?.ToString(), code = (request?["code"]?.ToString() ?? "").Trim().ToUpperInvariant();
			JsonNode c = campaigns.AsArray().FirstOrDefault(x => (string)x["campaign_id"] == id);
			if (c == null || Int(c["enable_flg"]) == 0) return new Reply("4162", null, "このキャンペーンは無効です。");
			if (string.CompareOrdinal((string)c["expires"], Now) < 0) return new Reply("4163", null, "キャンペーンの期限が切れています。");
			JsonNode item = c["codes"][code];
			int itemId = item == null ? 0 : Int(item["item_id"]), quantity = item == null ? 0 : Int(item["quantity"]);
			if (itemId != 100 && itemId != 101) return new Reply("4161", null, "プレゼントコードが間違っています。");
			if (!p.UsedCodes.Add(id + ":" + code)) return new Reply("4164", null, "このプレゼントは受け取り済みです。");
			if (itemId == 100) p.Pocket = Math.Min(PocketMax, p.Pocket + quantity);
			else p.FreeCrystal += quantity;
			p.History.Add(Data("date", Now, "message", (string)c["message"], "item_id", itemId, "quantity", quantity));
			return Ok(Data());
		}

		Reply Invite(Player p, string code)
		{
			if (p.Invitee) return new Reply("4121", null, "すでに招待済みです。");
			Player owner = code.Length == 0 ? null : players.Find(x => x.InviteCode == code);
			if (owner == null) return new Reply("4122", null, "招待コードが間違っています。");
			if (owner == p) return new Reply("4124", null, "自分の招待コードは使用できません。");
			p.Invitee = true;
			owner.InvitedCount++;
			return Ok(Data());
		}

		/// <summary>One report a day; the rank follows the reported plus the invited count.</summary>
		Reply Kusanone(Player p, int count, bool noLimit)
		{
			string today = DateTime.Today.ToString("yyyyMMdd");
			if (count <= 0) return new Reply("4180", null, "人数を入力してください。");
			if (count > (int)rules["kusanone_max"]) return new Reply("4181", null, "人数が最大人数をオーバーしています。");
			if (p.KusanoneDay == today && !noLimit) return new Reply("4183", null, "本日の投稿は完了しています。");
			int before = Rank(p);
			p.KusanoneCount += count;
			p.KusanoneDay = today;
			int rank = Rank(p);
			return Ok(Data("is_rankup", rank > before ? "1" : "0", "rankup_count", rank - before, "kusanone_rank", rank,
				"kusanone_rankname", (string)rules["kusanone_ranks"][rank]["rank_name"], "kusanone_count", p.KusanoneCount,
				"rank_list", Keyed(rules["kusanone_ranks"].AsArray())));
		}

		/// <summary>
		/// Changes free crystals (crystal = the total asked for), pocket wings and the episode flag.
		/// Paid crystals, stock wings (wing) and the free pass are bought items: refused, nothing changes.
		/// </summary>
		Reply DebugStatus(Player p, Dictionary<string, string> form)
		{
			if ((form.ContainsKey("wing") && Int(form["wing"]) != p.Stock)
				|| (form.ContainsKey("freepath") && (form["freepath"] == "1") != p.FreePath)
				|| (form.ContainsKey("crystal") && Int(form["crystal"]) < p.PaidCrystal))
				return new Reply("4190", UserData(p, false), "有償クリスタル・ストックの羽根・フリーパスは購入でのみ手に入ります。");
			if (form.ContainsKey("crystal")) p.FreeCrystal = Int(form["crystal"]) - p.PaidCrystal;
			if (form.ContainsKey("pocket")) p.Pocket = Math.Max(0, Math.Min(PocketMax, Int(form["pocket"])));
			if (Get(form, "episode") == "1") p.Unlocks.Add("all_episode");
			if (Get(form, "episode") == "0") p.Unlocks.Remove("all_episode");
			return Ok(UserData(p, false));
		}
	}
}
