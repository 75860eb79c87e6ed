/*
 * Persisted system-wide settings and flags: sound, wing options, invitation and handover data,
 * font settings, present-button and AddEP popup state, NmpID link flags and the Kusanone rank
 * data. initParameters sets the defaults. getDictionaryObjects flattens everything into a
 * dictionary of plain values and stores the two nested tables as JSON strings.
 * setDictionaryObjects reads back only the keys that are present, so absent keys keep their
 * current values. Most setters call WriteSaveData at once, but SetPresentHistoryCount, the
 * Kusanone date methods and the shown-popup methods change memory only and rely on a later write.
 */
namespace Obnedor
{
	using System.Collections.Generic;
	using System;
	using Obnedor.MiniJSON;

	/// <summary>
	/// System save data.
	/// e.g. setting, sound...
	/// </summary>
	public class SystemSaveData : SaveDataBase
	{
		/// <summary>
		/// isForceGoTitle compares hour counts against this value and against 24 plus it.
		/// </summary>
		private const int PassTimeForForceGoTitle = 4;	// [時間] 強制的にタイトルに戻す時間


		public int UserID { get; set; }
		public string InviteCode { get; set; }		//  招待コードを保存

		/// <summary>
		/// The private setters mean outside code changes these through setSound, setAutoUseWing and
		/// the daily-wing methods, each of which saves at once.
		/// </summary>
		public bool Sound { get; private set; }
		public bool AutoUseWing { get; private set; }
		public bool ShowGainWingPopup { get; private set; }
		public string GainWingDate { get; private set; }

		public bool InviteeFlag { get; set; }	// 招待された側(true)
		public bool HandoverLock { get; private set; }	// Lockされているか
		public string HandoverCode { get; private set; }	// 引き継ぎコード
		public int InvitedCount { get; set; }	// 招待成功した数

		/// <summary>
		/// Held as a ten-character local-time string yyyyMMddHH. Any other length, such as the
		/// default "0", makes isForceGoTitle restamp it with the current hour.
		/// </summary>
		private string SuccessRequestDate;	// 最後に成功した時間。

		/// <summary>
		/// The invitation count at the last time GetPresentButtonStatus raised the button status.
		/// </summary>
		private int LastInvitedCount;

		//NMP_ID連携に必要なフラグ。
		public bool IsNmpIDFirstCheck		{ get; set; }
		public bool IsNmpIDRegist			{ get; set; }
		public bool IsNmpIDLinkDisp			{ get; set; }
		public bool IsNmpIDUnlink			{ get; set; }


		/// <summary>
		/// Stays 0 until GetPresentButtonStatus first raises it; after that it takes 1, 11, 12 or
		/// 13, as traced in the methods below.
		/// </summary>
		private int PresentButtonStatus;
		private int PresentHistoryCount;
		//くさのね増えるLevel期間中
		public int KusanoneCount		{ get; set; }
		//くさのね増えるLevel期間中 翌日
		public int KusanoneRank		{ get; set; }
		//くさのね増えるLevel最終ランク msg
		public string KusanoneRankName		{ get; set; }
		//くさのね増えるLevel最終ランク msg
		public int LastKusanoneRank		{ get; set; }

		public bool isPresentBoxAnimation	{ get; set; }
		public bool isShowPresentPopup	{ get; set; }
		bool _isDebugKusanoneLimitOff = false;
		public bool isDebugKusanoneLimitOff	{
			get{
				return false;
			}
			set{
				_isDebugKusanoneLimitOff = value;
			}
		}

		/// <summary>
		/// -1 means not yet set. SetFontNumOfLine and SetFontInterval write the save only when the
		/// value actually changes.
		/// </summary>
		public int FontNumOfLine { get; private set; }
		public float FontInterval { get; private set; }
		/// <summary>
		/// Holds DateTime.Today.ToString() in the current culture, or empty; isPostedKusanoneReport
		/// compares it by plain string equality.
		/// </summary>
		private string lastKusanonePostDate = null;

		/// <summary>
		/// Keyed by rank number as a string; each value is a dictionary with "rank_name" and "min".
		/// </summary>
		public Dictionary<string, object> KusanoneRankDataList;

		/// <summary>
		/// Keyed by rank number as a string, with "1" for shown and "0" otherwise.
		/// </summary>
		public Dictionary<string, object> ShowedKusanonePopup;

		// 数値が保存できない問題でstring型で保存しています



		public override void initParameters()
		{
			this.UserID = 0;
			this.InviteCode = string.Empty;
			this.Sound = true;
			this.AutoUseWing = false;
			this.ShowGainWingPopup = false;
			this.GainWingDate = string.Empty;
			this.HandoverLock = false;
			this.HandoverCode = string.Empty;
			// This has length 1, so the first isForceGoTitle call restamps it and returns false.
			this.SuccessRequestDate = "0";
			this.InvitedCount = 0;
			this.LastInvitedCount = 0;
			this.PresentButtonStatus = 0;
			this.PresentHistoryCount = 0;
			lastKusanonePostDate = string.Empty;
			this.FontNumOfLine = -1;
			this.FontInterval = -1;

			// 追加EPのステータス初期化
			this.AddEPPopupStatus = false;
			this.AddEPDropStatus = false;
			this.AddEPPopupCount = 0;

			// くさのね関連
			this.KusanoneCount = 0;
			this.KusanoneRank = 0;
			this.KusanoneRankName = string.Empty;
			this.LastKusanoneRank = 0;
			this.isPresentBoxAnimation = false;
			this.isShowPresentPopup = false;

			//ランクテーブル初期化
			KusanoneRankDataList = new Dictionary<string, object> ();
			// Default table with ranks "0" through "6", where "min" rises by 10 from 0 to 60; a
			// saved table that deserializes replaces it.
			KusanoneRankDataList.Add ("0", new Dictionary<string, object> {
				{ "rank_name",	"とおりすがり" },
				{ "min", 		0 },
			});
			KusanoneRankDataList.Add ("1", new Dictionary<string, object> {
				{ "rank_name",	"かくれファン" },
				{ "min", 		10 },
			});
			KusanoneRankDataList.Add ("2", new Dictionary<string, object> {
				{ "rank_name",	"なかなかのファン" },
				{ "min", 		20 },
			});
			KusanoneRankDataList.Add ("3", new Dictionary<string, object> {
				{ "rank_name",	"はなはだファン" },
				{ "min", 		30 },
			});
			KusanoneRankDataList.Add ("4", new Dictionary<string, object> {
				{ "rank_name",	"じょうれんさん" },
				{ "min", 		40 },
			});
			KusanoneRankDataList.Add ("5", new Dictionary<string, object> {
				{ "rank_name",	"ナイトメニア" },
				{ "min", 		50 },
			});
			KusanoneRankDataList.Add ("6", new Dictionary<string, object> {
				{ "rank_name",	"ナイトメニア" },
				{ "min", 		60 },
			});

			// Starts empty, so isShowedRankPopup returns false for every rank.
			ShowedKusanonePopup = new Dictionary<string, object> ();

			this.IsNmpIDFirstCheck = false;
			this.IsNmpIDRegist = false;
			this.IsNmpIDLinkDisp = false;
			this.IsNmpIDUnlink = false;
		}

		public override Dictionary<string, object> getDictionaryObjects()
		{
			Dictionary<string, object> dic = new Dictionary<string, object> ();
			dic ["UserID"] = this.UserID;
			dic ["Sound"] = this.Sound;
			dic ["AutoUseWing"] = this.AutoUseWing;
			dic ["InviteCode"] = this.InviteCode;
			dic ["ShowGainWingPopup"] = this.ShowGainWingPopup;
			dic ["GainWingDate"] = this.GainWingDate;
			dic ["InviteeFlag"] = this.InviteeFlag;
			dic ["HandoverLock"] = this.HandoverLock;
			dic ["HandoverCode"] = this.HandoverCode;
			dic ["InvitedCount"] = this.InvitedCount;
			dic ["SuccessRequestDate"] = this.SuccessRequestDate;
			dic ["LastInvitedCount"] = this.LastInvitedCount;
			dic ["PresentButtonStatus"] = this.PresentButtonStatus;
			dic ["PresentHistoryCount"] = this.PresentHistoryCount;
			// Written on save but not read back by setDictionaryObjects.
			dic ["AppVersion"] = ApplicationInfo.AppVersion;
			dic ["FontNumOfLine"] = this.FontNumOfLine;
			dic ["FontInterval"] = this.FontInterval;

			// 追加EPのステータス保存処理
			dic ["AddEPPopupStatus"] = this.AddEPPopupStatus;
			dic ["AddEPDropStatus"] = this.AddEPDropStatus;
			dic ["AddEPPopupCount"] = this.AddEPPopupCount;
			// NMP_ID連携に必要なフラグを保存する
			dic ["IsNmpIDFirstCheck"] = this.IsNmpIDFirstCheck;
			dic ["IsNmpIDLinkDisp"] = this.IsNmpIDLinkDisp;
			dic ["IsNmpIDRegist"] = this.IsNmpIDRegist;
			dic ["IsNmpIDUnlink"] = this.IsNmpIDUnlink;

			// くさのね関連
			dic ["KusanoneCount"] = this.KusanoneCount;
			dic ["KusanoneRank"] = this.KusanoneRank;
			dic ["KusanoneRankName"] = this.KusanoneRankName;
			dic ["LastKusanoneRank"] = this.LastKusanoneRank;
			dic ["isPresentBoxAnimation"] = this.isPresentBoxAnimation;
			dic ["isShowPresentPopup"] = this.isShowPresentPopup;
			dic ["isDebugKusanoneLimitOff"] = this.isDebugKusanoneLimitOff;
			dic ["lastKusanonePostDate"] = this.lastKusanonePostDate;

			// The nested tables go out as JSON strings; setDictionaryObjects parses them back with
			// MiniJSON.
			dic ["KusanoneRankDataList"] = MiniJSON.Json.Serialize (this.KusanoneRankDataList);
			dic ["ShowedKusanonePopup"] = MiniJSON.Json.Serialize (this.ShowedKusanonePopup);
			Debug.Log(dic ["ShowedKusanonePopup"]);
			return dic;
		}

		public override void setDictionaryObjects(Dictionary<string, object> dic)
		{
			// Every key is optional: a missing key leaves the current value, so defaults from
			// initParameters survive in saves that lack that key.
			if (dic.ContainsKey("UserID")) {
				this.UserID = dic ["UserID"].ToInt();
			}
			if (dic.ContainsKey("InviteCode")) {
				// A stored value that is not a string reads as null through as.
				this.InviteCode = dic ["InviteCode"] as string;
			}
			if (dic.ContainsKey("Sound")) {
				this.Sound = dic ["Sound"].ToBool();
			}
			if (dic.ContainsKey("AutoUseWing")) {
				this.AutoUseWing = dic ["AutoUseWing"].ToBool();
			}
			if (dic.ContainsKey("ShowGainWingPopup")) {
				this.ShowGainWingPopup = dic ["ShowGainWingPopup"].ToBool();
			}
			if (dic.ContainsKey("GainWingDate")) {
				this.GainWingDate = dic ["GainWingDate"] as string;
			}
			if (dic.ContainsKey("InviteeFlag")) {
				this.InviteeFlag = dic ["InviteeFlag"].ToBool();
			}
			if (dic.ContainsKey("HandoverLock")) {
				this.HandoverLock = dic ["HandoverLock"].ToBool();
			}
			if (dic.ContainsKey("HandoverCode")) {
				this.HandoverCode = dic ["HandoverCode"] as string;
			}
			if (dic.ContainsKey("InvitedCount")) {
				this.InvitedCount = dic ["InvitedCount"].ToInt();
			}
			if (dic.ContainsKey("SuccessRequestDate")) {
				this.SuccessRequestDate = dic ["SuccessRequestDate"] as string;
			}
			if (dic.ContainsKey("LastInvitedCount")) {
				this.LastInvitedCount = dic ["LastInvitedCount"].ToInt();
			}
			if (dic.ContainsKey("PresentButtonStatus")) {
				this.PresentButtonStatus = dic ["PresentButtonStatus"].ToInt();
			}
			if (dic.ContainsKey("PresentHistoryCount")) {
				this.PresentHistoryCount = dic ["PresentHistoryCount"].ToInt();
			}
			if (dic.ContainsKey("FontNumOfLine")) {
				this.FontNumOfLine = dic["FontNumOfLine"].ToInt();
			}
			if (dic.ContainsKey("FontInterval")) {
				this.FontInterval = dic["FontInterval"].ToFloat();
			}

			// 追加EPのステータス読み込み処理
			if (dic.ContainsKey("AddEPPopupStatus")) {
				this.AddEPPopupStatus = dic ["AddEPPopupStatus"].ToBool();
			}
			if (dic.ContainsKey("AddEPDropStatus")) {
				this.AddEPDropStatus = dic ["AddEPDropStatus"].ToBool();
			}
			if (dic.ContainsKey("AddEPPopupCount")) {
				this.AddEPPopupCount = dic ["AddEPPopupCount"].ToInt();
			}
			// NMP_ID連携に必要なフラグを読み込む
			if (dic.ContainsKey("IsNmpIDFirstCheck")) {
				this.IsNmpIDFirstCheck = dic ["IsNmpIDFirstCheck"].ToBool();
			}
			if (dic.ContainsKey("IsNmpIDRegist")) {
				this.IsNmpIDRegist = dic ["IsNmpIDRegist"].ToBool();
			}
			if (dic.ContainsKey("IsNmpIDLinkDisp")) {
				this.IsNmpIDLinkDisp = dic ["IsNmpIDLinkDisp"].ToBool();
			}
			if (dic.ContainsKey("IsNmpIDUnlink")) {
				this.IsNmpIDUnlink = dic ["IsNmpIDUnlink"].ToBool();
			}

			// くさのね関連
			if (dic.ContainsKey("KusanoneCount")) {
				this.KusanoneCount = dic["KusanoneCount"].ToInt();
			}
			if (dic.ContainsKey("KusanoneRank")) {
				this.KusanoneRank = dic["KusanoneRank"].ToInt();
			}
			if (dic.ContainsKey("KusanoneRankName")) {
				this.KusanoneRankName = dic ["KusanoneRankName"] as string;
			}
			if (dic.ContainsKey("LastKusanoneRank")) {
				this.LastKusanoneRank = dic ["LastKusanoneRank"].ToInt ();
			}
			if (dic.ContainsKey("isPresentBoxAnimation")) {
				this.isPresentBoxAnimation = dic ["isPresentBoxAnimation"].ToBool();
			}
			if (dic.ContainsKey("isShowPresentPopup")) {
				this.isShowPresentPopup = dic ["isShowPresentPopup"].ToBool();
			}
			if (dic.ContainsKey("isDebugKusanoneLimitOff")) {
				this.isDebugKusanoneLimitOff = dic ["isDebugKusanoneLimitOff"].ToBool();
			}
			if (dic.ContainsKey("lastKusanonePostDate")) {
				this.lastKusanonePostDate = dic ["lastKusanonePostDate"] as string;
			}

			// If the stored entry is null or parsing does not yield a dictionary, the current
			// table is kept.
			if (dic.ContainsKey ("KusanoneRankDataList") && dic["KusanoneRankDataList"] != null) {
				Debug.Log ("load rank data: " + dic ["KusanoneRankDataList"]);

				var data = MiniJSON.Json.Deserialize (dic ["KusanoneRankDataList"] as string) as Dictionary<string, object>;
				if (data != null) {
					Debug.Log ("load ok");
					this.KusanoneRankDataList = data;
				}
			}

			// Same guard as the rank table. The shown flags come back as strings, which
			// isShowedRankPopup compares to "1".
			if (dic.ContainsKey ("ShowedKusanonePopup") && dic["ShowedKusanonePopup"] != null) {
				Debug.Log ("load ShowedKusanonePopup: " + dic ["ShowedKusanonePopup"]);

				var data = MiniJSON.Json.Deserialize (dic ["ShowedKusanonePopup"] as string) as Dictionary<string, object>;
				if (data != null) {
					Debug.Log ("set obj");
					this.ShowedKusanonePopup = data;
				}
			}
		}

		public void setSound(bool isON)
		{
			this.Sound = isON;
			// Each of these simple setters persists immediately.
			DataManager.GetDataManager ().WriteSaveData ();
		}

		public void setAutoUseWing(bool isAuto)
		{
			this.AutoUseWing = isAuto;
			DataManager.GetDataManager ().WriteSaveData ();
		}

		public void SetGainDailyWingFlag(string gDate = "")
		{
			ShowGainWingPopup = true;
			// An empty date still raises the popup flag but keeps the previously stored date.
			if (gDate.Length > 0) {
				GainWingDate = gDate;
			}
			DataManager.GetDataManager ().WriteSaveData ();

		}
		public void ConsumeGainDailyWingFlag()
		{
			ShowGainWingPopup = false;
			DataManager.GetDataManager ().WriteSaveData ();
		}

		// Lock
		public void HandoverLockON()
		{
			HandoverLock = true;
			DataManager.GetDataManager ().WriteSaveData ();
		}
		public void HandoverLockOFF()
		{
			HandoverLock = false;
			DataManager.GetDataManager ().WriteSaveData ();
		}
		public void SetHandoverCode(string code)
		{
			// Null is stored as empty, so HandoverCode is not null after this call.
			if (string.IsNullOrEmpty (code)) {
				HandoverCode = string.Empty;
			} else {
				HandoverCode = code;
			}
			DataManager.GetDataManager ().WriteSaveData ();
		}

		public void SetFontNumOfLine(int numOfLine)
		{
			if (this.FontNumOfLine != numOfLine) {
				this.FontNumOfLine = numOfLine;
				DataManager.GetDataManager ().WriteSaveData ();
			}
		}

		public void SetFontInterval(float interval)
		{
			if (this.FontInterval != interval) {
				this.FontInterval = interval;
				DataManager.GetDataManager ().WriteSaveData ();
			}
		}

		public override string ToString()
		{
			return string.Format("[SystemSaveData: UserID={0}, InviteCode={1}, Sound={2}, AutoUseWing={3}, ShowGainWingPopup={4}, InviteeFlag={5}]", UserID, InviteCode, Sound, AutoUseWing, ShowGainWingPopup, InviteeFlag);
		}

		public void SetNowTimeForForceGoTitle()
		{
			DateTime nowTime = System.DateTime.Now;
			// Ten characters for year, month, day and hour in local time, e.g. hour 14 ends the
			// string in "14".
			SuccessRequestDate = nowTime.ToString("yyyyMMddHH");

			DeviceConsole.Log("SuccessRequestDate : " + SuccessRequestDate);
			DataManager.GetDataManager ().WriteSaveData (); 
		}


		/// <summary>
		/// Check whether the time since the last success has passed the PassTimeForForceGoTitle o'clock boundary.
		/// </summary>
		/// <returns><c>true</c>, if the boundary has passed; otherwise, <c>false</c>.</returns>
		public bool isForceGoTitle()
		{
			// 4+2+2+2 = 10 characters. A malformed value is replaced with the current hour, and
			// then this call returns false because no time has passed.
			if( SuccessRequestDate.Length != (4 + 2 + 2 + 2)){
				SetNowTimeForForceGoTitle();
			}


			DateTime nowTime = System.DateTime.Now;
			int iSDate = SuccessRequestDate.Substring(0,8).ToInt();
			int iSTime = SuccessRequestDate.Substring(8,2).ToInt();
			int iSTimeOfDay = nowTime.ToString("yyyyMMdd").ToInt();
			int iSTimeComp = nowTime.ToString("HH").ToInt();

			// 翌日対応
			if( iSDate != iSTimeOfDay){
				iSTimeComp += 24;
				if( iSDate != nowTime.AddDays(-1).ToString("yyyyMMdd").ToInt()){
					iSTimeComp += 24;
				}
			}

			// Saved before 4 o'clock: true once the clock reaches 4 on the same day or any later
			// day. Saved at 4 or later: true only from 4 o'clock the next day, i.e. 24+4 = 28. For
			// example, saved at 22 yesterday gives 27 at 3 o'clock now, which is false, and 29 at
			// 5 o'clock, which is true.
			if ( iSTime < PassTimeForForceGoTitle ) {
				if ( iSTimeComp >= PassTimeForForceGoTitle ) {
					return true;
				}
			} else {
				if ( iSTimeComp >= (24 + PassTimeForForceGoTitle) ) {
					return true;
				}
			}

			return false;

		}


		public int GetPresentButtonStatus ()
		{
			// Integer division counts completed tens, so the status rises whenever the invitation
			// count has crossed a multiple of 10 since the last raise; last 9 and now 12 gives 0 <
			// 1. The new value keeps the tens digit and sets the ones to 1: 0 or 1 becomes 1,
			// while 12 or 13 becomes 11.
			if (LastInvitedCount / 10 < InvitedCount / 10) {
				PresentButtonStatus = 1 + (PresentButtonStatus / 10) * 10;
				LastInvitedCount = InvitedCount;
				DataManager.GetDataManager ().WriteSaveData ();
			}

			return PresentButtonStatus;
		}

		public void SetPresentPopupOpenedStatus ()
		{
			if (PresentButtonStatus != 0) {
				// Only a raised status changes: any non-zero value becomes 12, and a later raise
				// in GetPresentButtonStatus turns it into 11.
				PresentButtonStatus = 12;
				DataManager.GetDataManager ().WriteSaveData ();
			}
		} 

		public void SetPresentButtonPushedStatus ()
		{
			if (PresentButtonStatus != 0) {
				PresentButtonStatus = 13;
				DataManager.GetDataManager ().WriteSaveData ();
			}
		} 

		public void SetPresentHistoryCount (int iCount)
		{
			// Keeps the highest count seen and does not write the save; isPresentHistoryUpdate
			// reports whether a new count exceeds it.
			if( iCount > PresentHistoryCount ){
				PresentHistoryCount = iCount;
			}
		}

		public bool isPresentHistoryUpdate(int iCount)
		{
			if( iCount > PresentHistoryCount ){
				return true;
			}
			return false;
		}

		// 追加Ep獲得ポップアップ
		bool AddEPPopupStatus;
		bool AddEPDropStatus;
		int AddEPPopupCount;

		public void SetAddEPPopupPushedStatus()
		{
			AddEPPopupStatus = true;
			DataManager.GetDataManager ().WriteSaveData ();
		}

		public bool GetAddEPPopupPushedStatus()
		{
			// The getters also write the save data on every call before returning the flag.
			DataManager.GetDataManager ().WriteSaveData ();

			return AddEPPopupStatus;
		}

		public void SetAddEPDropPushedStatus()
		{
			AddEPDropStatus = true;
			DataManager.GetDataManager ().WriteSaveData ();
		}

		public bool GetAddEPDropPushedStatus()
		{
			DataManager.GetDataManager ().WriteSaveData ();

			return AddEPDropStatus;
		}

		public void SetAddEPPopupCount (int iCount)
		{
			// Only a higher count is stored and saved; an equal or lower count changes nothing.
			if (iCount > AddEPPopupCount) {
				AddEPPopupCount = iCount;
				DataManager.GetDataManager ().WriteSaveData ();
			}
		}

		public int GetAddEPPopupCount()
		{
			DataManager.GetDataManager ().WriteSaveData ();
			return AddEPPopupCount;
		}


		public void SetNmpIDFirstCheckFlg(bool isNmpIDFirstCheck)
		{
			// Each NmpID flag setter writes the save only when the flag actually changes.
			if (this.IsNmpIDFirstCheck != isNmpIDFirstCheck) {
				this.IsNmpIDFirstCheck = isNmpIDFirstCheck;
				DataManager.GetDataManager ().WriteSaveData ();
			}
		}

		public void SetNmpIDRegistFlg(bool isNmpIDRegist)
		{
			if (this.IsNmpIDRegist != isNmpIDRegist) {
				this.IsNmpIDRegist = isNmpIDRegist;
				DataManager.GetDataManager ().WriteSaveData ();
			}
		}

		public void SetNmpIDLinkDispFlg(bool isNmpIDLinkDisp)
		{
			if (this.IsNmpIDLinkDisp != isNmpIDLinkDisp) {
				this.IsNmpIDLinkDisp = isNmpIDLinkDisp;
				DataManager.GetDataManager ().WriteSaveData ();
			}
		}

		public void SetNmpIDUnlinkFlg(bool isNmpIDUnlink)
		{
			if (this.IsNmpIDUnlink != isNmpIDUnlink) {
				this.IsNmpIDUnlink = isNmpIDUnlink;
				DataManager.GetDataManager ().WriteSaveData ();
			}
		}

		public bool isPostedKusanoneReport ()
		{
			if ( isDebugKusanoneLimitOff ) return false;
			Debug.Log("last: " + lastKusanonePostDate + " / " + DateTime.Today.ToString());
			// True only when the stored string equals today's date formatted the same way, so a
			// change of culture between the two calls makes it false.
			return lastKusanonePostDate.Equals( DateTime.Today.ToString() );
		}

		public void ClearPostedKusanoneReportDate()
		{
			// This changes memory only; it persists at the next WriteSaveData call.
			this.lastKusanonePostDate = string.Empty;
		}


		public void UpdatePostedKusanoneReportDate()
		{
			// This is not saved here either, so it is lost unless a later WriteSaveData runs.
			this.lastKusanonePostDate = System.DateTime.Today.ToString();
			Debug.Log(this.lastKusanonePostDate);
		}

		public Dictionary<string, object> GetKusanoneRankData (int rank)
		{
			var key = "" + rank;
			// The rank becomes its string key, e.g. 3 becomes "3". A rank missing from the table
			// makes the indexer throw KeyNotFoundException, and a value that is not a dictionary
			// returns null.
			return KusanoneRankDataList [key] as Dictionary<string, object>;
		}


		public bool isShowedRankPopup(int rank)
		{
			var key = "" + rank;
			if( ShowedKusanonePopup.ContainsKey( key ) ){
				// Stored values are the strings "1" or "0", both when set here and after JSON
				// loading, so Equals("1") is a string comparison.
				return ShowedKusanonePopup [key].Equals ("1") ? true : false;
			}
			return false;
		}

		public void SetShowedRankPopup(int rank, bool flg)
		{
			var key = "" + rank;
			// Overwrites any earlier flag for the rank; nothing is saved until the next write.
			ShowedKusanonePopup[key] = flg ? "1" : "0";
		}

		public void ClearShowedRankPopup()
		{
			//素直にclear
			ShowedKusanonePopup.Clear();
		}

	}
}
