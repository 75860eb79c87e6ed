// Stand-in for the game's API server: the players it keeps in memory (keyed by the device UUID
// header), their user data answer, and the consume queue that main_status carries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	class Player
	{
		public int Member;
		public int Pocket, Stock, FreeCrystal, PaidCrystal;
		/// <summary>The free pass is bought only, so never granted here.</summary>
		public bool FreePath = false;
		public bool Invitee;
		/// <summary>saveslot1..5, backlog, chapter_jump, all_episode: the UD keys of the unlocks held.</summary>
		public HashSet<string> Unlocks = new HashSet<string>();
		public Dictionary<string, int> Episodes = new Dictionary<string, int>();
		public string InviteCode, HandoverCode;
		/// <summary>The mail ID this data was last linked to; the link holds while that mail's Player is this one.</summary>
		public string MailId;
		/// <summary>The last savedata posted, still URL-escaped, as restore_savedata hands it back.</summary>
		public string Savedata = "";
		public int InvitedCount, KusanoneCount;
		public string KusanoneDay = "", DailyWingDay, LastCharge;
		public HashSet<string> UsedCodes = new HashSet<string>(), DoneTransactions = new HashSet<string>();
		public List<Dictionary<string, object>> History = new List<Dictionary<string, object>>();
	}

	class Mail
	{
		public string Pass;
		public Player Player;
	}

	class Reply
	{
		public string Code;
		public object Data;
		public string Message;
		public Reply(string code, object data, string message = null) { Code = code; Data = data; Message = message; }
	}

	partial class Game
	{
		static readonly string[] UnlockKeys = { "saveslot1", "saveslot2", "saveslot3", "saveslot4", "saveslot5", "backlog", "chapter_jump", "all_episode" };
		const int PocketMax = 4;
		const string Refused = "4400";

		readonly JsonNode rules, campaigns, shop, news;
		readonly List<Player> players = new List<Player>();
		readonly Dictionary<string, Player> devices = new Dictionary<string, Player>();
		readonly Dictionary<string, Mail> mails = new Dictionary<string, Mail>(StringComparer.OrdinalIgnoreCase);
		/// <summary>The mail ID each device (UUID) has signed in with, whichever data it plays.</summary>
		readonly Dictionary<string, string> signIns = new Dictionary<string, string>();
		readonly Random random = new Random();

		public Game(string dataFolder)
		{
			rules = Load(dataFolder, "rules.json");
			campaigns = Load(dataFolder, "campaigns.json");
			shop = Load(dataFolder, "shop.json");
			news = Load(dataFolder, "news.json");
		}

		static JsonNode Load(string folder, string name)
		{
			return JsonNode.Parse(File.ReadAllText(Path.Combine(folder, name)));
		}

		public string ResourceVersion { get { return (string)rules["resource_version"]; } }

		static string Now { get { return DateTime.Now.ToString("yyyyMMddHHmm"); } }

		static int Int(object v)
		{
			int i;
			return v != null && int.TryParse(v.ToString(), out i) ? i : 0;
		}

		/// <summary>Lists answer as objects keyed "0", "1", ….</summary>
		static Dictionary<string, object> Keyed<T>(IEnumerable<T> items)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			foreach (T item in items) d[d.Count.ToString()] = item;
			return d;
		}

		string NewCode(int length)
		{
			const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			char[] c = new char[length];
			for (int i = 0; i < length; i++) c[i] = chars[random.Next(chars.Length)];
			return new string(c);
		}

		Player Register(string uuid)
		{
			Player p = new Player { Member = players.Count + 1, Pocket = (int)rules["start_pocket"], InviteCode = NewCode(8),
				DailyWingDay = DailyWingDayNow, LastCharge = Now };
			players.Add(p);
			MoveTo(p, uuid);
			return p;
		}

		/// <summary>The player now plays on this device; its old device has no player any more.</summary>
		void MoveTo(Player p, string uuid)
		{
			foreach (KeyValuePair<string, Player> d in new List<KeyValuePair<string, Player>>(devices))
				if (d.Value == p) devices.Remove(d.Key);
			devices[uuid] = p;
			p.HandoverCode = null;
		}

		/// <summary>Links the data to the mail ID. The mail's former data keeps its MailId, its link no longer held.</summary>
		void Link(string mailId, Player p)
		{
			if (Linked(p)) mails[p.MailId].Player = null;
			mails[mailId].Player = p;
			p.MailId = mailId;
		}

		bool Linked(Player p)
		{
			Mail m;
			return p != null && p.MailId != null && mails.TryGetValue(p.MailId, out m) && m.Player == p;
		}

		/// <summary>The mail ID this device has signed in with, while that ID exists; else null.</summary>
		string SignedIn(string uuid)
		{
			string id;
			return signIns.TryGetValue(uuid, out id) && mails.ContainsKey(id) ? id : null;
		}

		/// <summary>The players, their devices and the mail IDs, with players written by their index.</summary>
		class State
		{
			public List<Player> Players;
			public Dictionary<string, int> Devices = new Dictionary<string, int>();
			public Dictionary<string, string> MailPass = new Dictionary<string, string>();
			public Dictionary<string, int> MailPlayer = new Dictionary<string, int>();
			public Dictionary<string, string> SignIns = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions StateOptions = new JsonSerializerOptions { IncludeFields = true };

		public string Save()
		{
			State st = new State { Players = players, SignIns = signIns };
			foreach (KeyValuePair<string, Player> d in devices) st.Devices[d.Key] = players.IndexOf(d.Value);
			foreach (KeyValuePair<string, Mail> m in mails)
			{
				st.MailPass[m.Key] = m.Value.Pass;
				st.MailPlayer[m.Key] = players.IndexOf(m.Value.Player);
			}
			return JsonSerializer.Serialize(st, StateOptions);
		}

		public void Load(string json)
		{
			State st = JsonSerializer.Deserialize<State>(json, StateOptions);
			players.AddRange(st.Players);
			foreach (KeyValuePair<string, int> d in st.Devices) devices[d.Key] = players[d.Value];
			foreach (KeyValuePair<string, string> d in st.SignIns) signIns[d.Key] = d.Value;
			foreach (KeyValuePair<string, string> m in st.MailPass)
				mails[m.Key] = new Mail { Pass = m.Value, Player = st.MailPlayer[m.Key] < 0 ? null : players[st.MailPlayer[m.Key]] };
		}

		int Rank(Player p)
		{
			JsonArray ranks = rules["kusanone_ranks"].AsArray();
			int rank = 0;
			for (int i = 0; i < ranks.Count; i++)
				if (p.KusanoneCount + p.InvitedCount >= (int)ranks[i]["min"]) rank = i;
			return rank;
		}

		Dictionary<string, object> UserData(Player p, bool restore)
		{
			int rank = Rank(p);
			Dictionary<string, object> d = new Dictionary<string, object> {
				{ "member", p.Member }, { "pocket", p.Pocket }, { "stock", p.Stock },
				{ "crystal", p.FreeCrystal + p.PaidCrystal }, { "crystal_free", p.FreeCrystal }, { "crystal_paid", p.PaidCrystal },
				{ "freepath", p.FreePath ? 1 : 0 }, { "episode", p.Episodes },
				{ "invite_code", p.InviteCode }, { "invitee", p.Invitee ? 1 : 0 }, { "invited_count", p.InvitedCount },
				{ "kusanone_count", p.KusanoneCount }, { "kusanone_rank", rank }, { "kusanone_rankname", (string)rules["kusanone_ranks"][rank]["rank_name"] },
				{ "restore_savedata", restore ? p.Savedata : "" },
				{ "gain_daily_wing", 0 }, { "last_charge_time", p.LastCharge }, { "consume_queue", new Dictionary<string, object>() } };
			foreach (string key in UnlockKeys) d[key] = p.Unlocks.Contains(key) ? 1 : 0;
			return d;
		}

		static string DailyWingDayNow { get { return DateTime.Now.AddHours(-4).ToString("yyyyMMdd"); } }

		/// <summary>Once a day, counted from 04:00: one pocket wing, when the pocket is not full.</summary>
		int DailyWing(Player p)
		{
			if (p.DailyWingDay == DailyWingDayNow) return 0;
			p.DailyWingDay = DailyWingDayNow;
			if (p.Pocket >= PocketMax) return 0;
			p.Pocket++;
			p.LastCharge = Now;
			return 1;
		}

		/// <summary>Applies one queue entry; a repeated transaction id is answered without applying it twice.</summary>
		string Apply(Player p, JsonNode q)
		{
			string id = (string)q["transaction_id"];
			if (p.DoneTransactions.Contains(id)) return "2000";
			if (!ApplyOnce(p, (string)q["type"], q)) return Refused;
			p.DoneTransactions.Add(id);
			return "2000";
		}

		bool ApplyOnce(Player p, string type, JsonNode q)
		{
			if (type == "pocket_wing")
			{
				// The client queues this for a pocket or a stock wing alike: pocket first.
				if (p.Pocket > 0) p.Pocket--;
				else if (p.Stock > 0) p.Stock--;
				else return false;
				return true;
			}
			if (type == "move_stock_wing_to_pocket")
			{
				int n = Math.Min(PocketMax, p.Stock);
				if (n <= 0) return false;
				p.Stock -= n;
				p.Pocket = Math.Min(PocketMax, p.Pocket + n);
				return true;
			}
			if (type == "set_crystalcnt")
			{
				// Counts may only go down: crystals are never granted through the queue.
				int paid = Int(q["paid_crystal_num"]), free = Int(q["free_crystal_num"]);
				if (paid < 0 || free < 0 || paid > p.PaidCrystal || free > p.FreeCrystal) return false;
				p.PaidCrystal = paid;
				p.FreeCrystal = free;
				return true;
			}
			if (type == "convert_free_wing")
			{
				// Converting is for free pass holders, and no free pass is held here: only an
				// empty conversion is accepted.
				return Int(q["free_crystal"]) == 0 && !(q["flags"]?.ToString() ?? "").Contains("true");
			}
			if (type == "use_crystal_episode" && q["ep"] != null && Int(q["ep"]) >= 0)
			{
				string ep = Int(q["ep"]).ToString();
				if (p.Episodes.ContainsKey(ep) || p.Unlocks.Contains("all_episode")) return true;
				if (!Spend(p, (int)rules["crystal_costs"]["episode"])) return false;
				p.Episodes[ep] = 1;
				// As the client holds it: an episode bought opens the extra-episode function for every episode.
				p.Unlocks.Add("all_episode");
				return true;
			}
			if (type.StartsWith("use_crystal_"))
			{
				string key = type == "use_crystal_episode" ? "all_episode" : type.Substring("use_crystal_".Length).Replace("saveslot_", "saveslot");
				if (Array.IndexOf(UnlockKeys, key) < 0) return false;
				if (p.Unlocks.Contains(key)) return true;
				if (!Spend(p, (int)rules["crystal_costs"][key])) return false;
				p.Unlocks.Add(key);
				return true;
			}
			// set_nocrystal_*: unlocking without crystals comes with the free pass, never granted here.
			return false;
		}

		/// <summary>Free crystals are spent before paid ones.</summary>
		static bool Spend(Player p, int cost)
		{
			if (p.FreeCrystal + p.PaidCrystal < cost) return false;
			int free = Math.Min(p.FreeCrystal, cost);
			p.FreeCrystal -= free;
			p.PaidCrystal -= cost - free;
			return true;
		}

		/// <summary>Form values come URL-escaped, spaces as '+'.</summary>
		static string Unescape(string s)
		{
			return WebUtility.UrlDecode(s);
		}
	}
}
