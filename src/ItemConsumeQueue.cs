using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アイテム消費クエリクラス
/// </summary>

public class ItemConsumeQueue {

	/// <summary>
	/// キュータイプ
	/// </summary>
	public enum QueueType {
		pocket_wing,						//ポケット羽根追加
		move_stock_wing_to_pocket,			//羽根ストック移動
		use_crystal_backlog,				//クリスタル使用:バックログ
		use_crystal_chapter_jump,			//クリスタル使用:チャプタージャンプ
		use_crystal_saveslot_1,				//クリスタル使用:増セーブスロット1
		use_crystal_saveslot_2,				//クリスタル使用:増セーブスロット2
		use_crystal_saveslot_3,				//クリスタル使用:増セーブスロット3
		use_crystal_saveslot_4,				//クリスタル使用:増セーブスロット4
		use_crystal_saveslot_5,				//クリスタル使用:増セーブスロット5
		use_crystal_episode,				//クリスタル使用:追加エピソード
		convert_free_wing,					//羽根変換
		set_nocrystal_chapter_jump,			//クリスタル使用無し:チャプタージャンプ
		set_nocrystal_backlog,				//クリスタル使用無し:バックログ
		set_nocrystal_saveslot_0,			//クリスタル使用無し:増セーブスロット1
		set_nocrystal_saveslot_1,			//クリスタル使用無し:増セーブスロット2
		set_nocrystal_saveslot_2,			//クリスタル使用無し:増セーブスロット3
		set_nocrystal_saveslot_3,			//クリスタル使用無し:増セーブスロット4
		set_nocrystal_saveslot_4,			//クリスタル使用無し:増セーブスロット5
		set_nocrystal_episode,				//クリスタル使用無し:追加エピソード
		set_nocrystal_free_wing,			//クリスタル使用無し:羽根
		set_crystalcnt,						//クリスタル所持数変更

	}

    private static System.DateTime UNIX_TIME = new System.DateTime(1970,1,1,0,0,0,0);		//UNIX時間
	
	/* クエリパラメータ */
	public readonly string transactionID;
	public readonly QueueType type;
	public readonly long time;

	/* 以下はそれぞれのタイプごとに使用可否が違う */
	public readonly int episodeNumber;			//エピソードインストール時のエピソード番号（エピソードインストール時のみ）

	/* ここから変化後の現在値(1は絶対) */
	public readonly bool[] flags;				//フラグリスト
	public readonly int free_crystal;			//無料クリスタル数
	public readonly int paid_crystal_num;		//クリスタル所持数(課金)
	public readonly int free_crystal_num;		//クリスタル所持数(無料)

	/// <summary>
	/// プライベートコンストラクター
	/// </summary>
	/// <param name="dic"></param>
	private ItemConsumeQueue (Dictionary<string, object> dic) {
		transactionID = dic["transaction_id"] as string;
		// The type string must match a QueueType member name exactly, because ToDictionary writes
		// type.ToString() and Enum.Parse here is case-sensitive. Renaming or reordering members
		// changes what stored queues can be read back.
		type = (QueueType)System.Enum.Parse(typeof(QueueType), dic["type"] as string);
		// Time is written as a string by ToDictionary, so it is parsed from ToString() rather than
		// cast. This accepts both a string and a numeric JSON value.
		time = long.Parse(dic["time"].ToString());
		// "ep" is optional. When it is absent, episodeNumber stays 0, not the -1 that Create uses.
		if(dic.ContainsKey("ep")) {
			episodeNumber = int.Parse(dic["ep"].ToString());
		}
		// Only convert_free_wing carries flags and free_crystal. For every other type, flags stays
		// null.
		if(type == QueueType.convert_free_wing) {
			// Flags arrive as one comma-joined string in the form ToDictionary writes, for example
			// "true,false,true" gives a three-element array.
			string[] args = dic["flags"].ToString().Split(',');
			if(args != null && args.Length > 0) {
				flags = new bool[args.Length];
				for(int i = 0;i < args.Length;i++) {
					flags[i] = args[i].ToBool();
				}
			}
			free_crystal = dic["free_crystal"].ToInt();
		}
		// Only set_crystalcnt carries the two crystal counts. They are absolute values after the
		// change, not deltas.
		if(type == QueueType.set_crystalcnt) {
			paid_crystal_num = dic["paid_crystal_num"].ToInt();
			free_crystal_num = dic["free_crystal_num"].ToInt();
		}
	}


	/// <summary>
	/// プライベートコンストラクター
	/// </summary>
	/// <param name="id"></param>
	/// <param name="type"></param>
	/// <param name="time"></param>
	/// <param name="episodeNumber"></param>
	private ItemConsumeQueue (string id, QueueType type, long time, int episodeNumber) {
		this.transactionID = id;
		this.type = type;
		this.time = time;
		this.episodeNumber = episodeNumber;
	}

	/// <summary>
	/// コンストラクタ：羽根変換キュー
	/// </summary>
	/// <param name="id"></param>
	/// <param name="type"></param>
	/// <param name="time"></param>
	/// <param name="flags"></param>
	private ItemConsumeQueue(string id, QueueType type, long time, bool[] flags, int free_crystal) {
		this.transactionID = id;
		this.type = type;
		this.time = time;
		this.flags = flags;
		this.free_crystal = free_crystal;
	}

	/// <summary>
	/// コンストラクタ：クリスタル数キュー
	/// </summary>
	/// <param name="id"></param>
	/// <param name="type"></param>
	/// <param name="time"></param>
	/// <param name="paid_crystal_num"></param>
	private ItemConsumeQueue(string id, QueueType type, long time, int paid_crystal_num,int free_crystal_num) {
		this.transactionID = id;
		this.type = type;
		this.time = time;
		this.paid_crystal_num = paid_crystal_num;
		this.free_crystal_num = free_crystal_num;
	}
    
	/// <summary>
	/// ディクショナリに変換
	/// </summary>
	/// <returns></returns>
	public Dictionary<string, object> ToDictionary() {
		Dictionary<string, object> ret = new Dictionary<string, object>();
		ret.Add("transaction_id", transactionID);
		// The enum name is stored so that the dictionary constructor can parse it back with
		// Enum.Parse.
		ret.Add("type", type.ToString());
		ret.Add("time", time.ToString());
		// "ep" is written only for use_crystal_episode. When other types are read back,
		// episodeNumber becomes 0.
		if(type == QueueType.use_crystal_episode) {
			ret.Add("ep", episodeNumber);
		}
		if(type == QueueType.convert_free_wing) {
			string temp = string.Empty;
			// Joins the flags without a trailing comma, for example {true,false} becomes
			// "true,false". This requires flags to be non-null for this type.
			for( int i = 0;i < flags.Length; i++){
				temp += flags[i] ? "true" : "false";
				if(i != flags.Length-1) {
					temp += ",";
				}
			}
			ret.Add("flags", temp);
			ret.Add("free_crystal", free_crystal);
		}
		if(type == QueueType.set_crystalcnt) {
			ret.Add("paid_crystal_num", paid_crystal_num);
			ret.Add("free_crystal_num", free_crystal_num);
		}
		return ret;
	}


	/// <summary>
	/// パブリックスタティックメソッド
	/// キュー生成用のGUIDを生成して返す
	/// </summary>
	/// <returns></returns>
	public static string CreateGUID() {
		return System.Guid.NewGuid().ToString();
	}

	/// <summary>
	/// パブリックスタティックメソッド
	/// 一般的なキュー情報を生成して返す
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public static ItemConsumeQueue Create(QueueType type, string GUID) {
		return new ItemConsumeQueue(GUID, type, UnixTimeNow(), -1);
	}

	/// <summary>
	/// パブリックスタティックメソッド
	/// エピソードインストール時用のキュー情報を生成して返す
	/// </summary>
	/// <param name="number"></param>
	/// <returns></returns>
	public static ItemConsumeQueue CreateEpisode(int number, string GUID) {
		return new ItemConsumeQueue(GUID, QueueType.use_crystal_episode, UnixTimeNow(), number);
	}

	/// <summary>
	/// パブリックスタティックメソッド
	/// 羽根変換用のキュー情報を生成して返す
	/// </summary>
	/// <param name="flags"></param>
	/// <returns></returns>
	public static ItemConsumeQueue CreateConvertFreeWing(bool[] flags, int free_crystal, string GUID) {
		return new ItemConsumeQueue(GUID, QueueType.convert_free_wing, UnixTimeNow(), flags, free_crystal);
	}

	/// <summary>
	/// パブリックスタティックメソッド
	/// クリスタル数変更用のキュー情報を生成して返す
	/// </summary>
	/// <param name="number"></param>
	/// <returns></returns>
	public static ItemConsumeQueue CreateSetCrystal(int paidnum, int freenum, string GUID) {
		return new ItemConsumeQueue(GUID, QueueType.set_crystalcnt, UnixTimeNow(), paidnum, freenum);
	}

	/// <summary>
	/// UNIX時間を返す（秒）
	/// </summary>
	/// <returns></returns>
	public static long UnixTimeNow() {
		// The local time is converted to UTC before subtracting, so the result does not depend on
		// the device time zone.
		System.DateTime nowtime = System.DateTime.Now.ToUniversalTime();		//now
		System.TimeSpan ts = nowtime - UNIX_TIME;
		Debug.Log(string.Format("[QueueCreate] NowTime : {0} , UnixTime : {1} , TimeSpan : {2}",nowtime.ToString(),UNIX_TIME.ToString(),ts.TotalSeconds));
		return (long)ts.TotalSeconds;
	}

	/// <summary>
	/// Dictionary<string, object>から作成
	/// </summary>
	/// <param name="dic"></param>
	/// <returns></returns>
	public static ItemConsumeQueue Create (Dictionary<string, object> dic) {
		return new ItemConsumeQueue(dic);
	}

}
