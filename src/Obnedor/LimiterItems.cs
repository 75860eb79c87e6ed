/*
 * Keeps the player's items and unlocks: wing counts, crystal counts, opened save slots, feature
 * flags and paid episode unlocks. It converts them to and from a dictionary for the save system.
 * Most mutators change a field and then ask DataManager to write the save data. Crystal handling
 * depends on LastSaveDataVersion: at 1 a single combined count is stored, and at later versions
 * the total is the sum of separate paid and free counts. FinishConvert1 moves the version 1 layout
 * to version 2, and SetDataFromAPIResult overwrites local values with an API user data result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Obnedor
{
	/// <summary>
	/// アイテム管理
	/// </summary>
    public class LimiterItems : SaveDataBase
    {
		public const int WingNumMax = 4;		//!< 翼の上限
		private const string SAVE_DATA_VERSION = "SaveDataVersion";
		public const int NowSaveDataVersion = 2;	//!< 現在使用している保存データのバージョン
		/// <summary>
		/// Decides which crystal layout CrystalNum, AddCrystalNum and the dictionary conversion
		/// use; initParameters sets it to 1, and loading or FinishConvert1 can change it.
		/// </summary>
		public int LastSaveDataVersion = 1;	//!< 前回保存したセーブデータのバージョン
		public const int EpisodeMaxNum = 8;	//!< 有料エピソード数
		/// <summary> チャプター開始できるかフラグ </summary>
		public bool OpenChapterStart {get; private set; }
		/// <summary> 前回文から読み直し可能なフラグ </summary>
        public bool ReadBack { get; private set; }
		/// <summary> 貰える翼が無料かフラグ </summary>
        public bool FreeWing { get; private set; }
		public bool OpenAllEpisode { get; private set; }
		/// <summary> 課金エピソードの開放済み情報 </summary>
		public Dictionary<int, int> Episode { get; private set; }
		/// <summary>
		/// Bit n set means slot n is open, e.g. slots 0 and 3 open gives 1 + 8 = 9.
		/// </summary>
		int SaveSlots;	//!< オープンしたスロット　[ビットマスク]

		//翼＋ストック翼　で普段は制御する！ 重要！
		EntangledInt _WingNum;
		/// <summary> 翼の所持数 </summary>
		public int WingNum { get{ return _WingNum.Value; } 
			private set{ 
					_WingNum.Value = value; 
					DeviceConsole.Log("-------------------------------- Set Wing num " + _WingNum.Value);	
				} 
			}
		EntangledInt _StockWingNum;
		/// <summary> ストック翼の所持数 </summary>
        public int StockWingNum { get{ return _StockWingNum.Value; } private set{ _StockWingNum.Value = value; } }
		EntangledInt _CrystalNum;
		/// <summary> 有料＋無料クリスタルの所持数 </summary>
        public int CrystalNum { 
			get{ 
				// Version 1 reads the stored combined count; later versions derive it, e.g. paid
				// 70 and free 30 give 100.
				if(LastSaveDataVersion == 1){
					return _CrystalNum.Value; 
				} else {
					return PaidCrystalNum + FreeCrystalNum;
				}
			} 
			private set{
				// From version 2 on, an assignment only logs a message and stores nothing, so
				// callers must change the paid and free counts instead.
				if(LastSaveDataVersion == 1){
					_CrystalNum.Value = value; 
				} else {
					DeviceConsole.Log ("<color=red>PaidCrystalNum及びFreeCrystalNumを変更すること</color>");
				}
			} 
		}
		EntangledInt _PaidCrystalNum;
		/// <summary> 有料クリスタルの所持数 </summary>
		public int PaidCrystalNum { get{ return _PaidCrystalNum.Value; } private set{ _PaidCrystalNum.Value = value; } }
		public EntangledInt _FreeCrystalNum;
		/// <summary> 無料クリスタルの所持数 </summary>
		public int FreeCrystalNum { get{ return _FreeCrystalNum.Value; } set{ _FreeCrystalNum.Value = value; } }
		/// <summary> ショップ在庫 </summary>
		public bool OneTimeShopItem { get; private set; }

		/// <summary>
		/// 初期化する
		/// </summary>
		public override void initParameters()
		{
			SaveSlots = 0;
			OpenChapterStart = false;
			ReadBack = false;
			FreeWing = false;
			OpenAllEpisode = false;
			// Each holder is created before its property is set, since the setters write through
			// it; wings start full at WingNumMax.
			_WingNum = new EntangledInt();			WingNum = (int)WingNumMax;
			_StockWingNum = new EntangledInt();			StockWingNum = 0;
			_CrystalNum = new EntangledInt();			CrystalNum = 0;
			_PaidCrystalNum = new EntangledInt();			PaidCrystalNum = 0;
			_FreeCrystalNum = new EntangledInt();			FreeCrystalNum = 0;
			LastSaveDataVersion = 1;
			OneTimeShopItem = true;
			Episode = new Dictionary<int, int>();
		}
		
		/// <summary>
		/// LimiterItemsの各フィールドをシリアライズ
		/// </summary>
		/// <returns>シリアライズデータ</returns>
		public override Dictionary<string, object> getDictionaryObjects()
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			
			dic["SaveSlots"] = SaveSlots;
			dic["OpenChapterStart"] = OpenChapterStart;
			dic["ReadBack"] = ReadBack;
			dic["FreeWing"] = FreeWing;
			dic["OpenAllEpisode"] = OpenAllEpisode;
			dic["WingNum"] = WingNum;			
			dic["StockWingNum"] = StockWingNum;			
			// The combined count is written only in the version 1 layout; the version key records
			// LastSaveDataVersion, not NowSaveDataVersion.
			if(LastSaveDataVersion == 1){
				dic["CrystalNum"] = CrystalNum;
			}
			dic["PaidCrystalNum"] = PaidCrystalNum;
			dic["FreeCrystalNum"] = FreeCrystalNum;
			dic["OneTimeShopItem"] = OneTimeShopItem;
			dic["Episode"] = Episode;
			dic[SAVE_DATA_VERSION] = LastSaveDataVersion;
			
			//シリアライズデータ返却
			return dic;
		}
		
		/// <summary>
		/// 非シリアライズし、LimiterItems各フィールドに復元
		/// </summary>
		/// <param name="dic">シリアライズデータ</param>
		public override void setDictionaryObjects(Dictionary<string, object> dic)
		{
			// The version is restored first because the CrystalNum condition and setter below
			// depend on it.
			if(dic.ContainsKey(SAVE_DATA_VERSION)){
				LastSaveDataVersion = ObnedorTools.ToInt(dic[SAVE_DATA_VERSION]);
			}
			if(dic.ContainsKey("SaveSlots")){
				SaveSlots = ObnedorTools.ToInt(dic["SaveSlots"]);
			}
			if(dic.ContainsKey("OpenChapterStart")){
				OpenChapterStart = ObnedorTools.ToBool(dic["OpenChapterStart"], false);
			}
			if(dic.ContainsKey("ReadBack")){
				ReadBack = ObnedorTools.ToBool(dic["ReadBack"], false);
			}
			if(dic.ContainsKey("FreeWing")){
				FreeWing = ObnedorTools.ToBool(dic["FreeWing"], false);
			}
			if(dic.ContainsKey("OpenAllEpisode")){
				OpenAllEpisode = ObnedorTools.ToBool(dic["OpenAllEpisode"], false);
			}
			if(dic.ContainsKey("WingNum")){
				WingNum = ObnedorTools.ToInt(dic["WingNum"]);
			}			
			if(dic.ContainsKey("StockWingNum")){
				StockWingNum = ObnedorTools.ToInt(dic["StockWingNum"]);
			}			
			if(LastSaveDataVersion == 1 && dic.ContainsKey("CrystalNum")){
				CrystalNum = ObnedorTools.ToInt(dic["CrystalNum"]);
			}
			if(dic.ContainsKey("PaidCrystalNum")){
				PaidCrystalNum = ObnedorTools.ToInt(dic["PaidCrystalNum"]);
			}
			if(dic.ContainsKey("FreeCrystalNum")){
				FreeCrystalNum = ObnedorTools.ToInt(dic["FreeCrystalNum"]);
			}
			if(dic.ContainsKey("OneTimeShopItem")){
				OneTimeShopItem = ObnedorTools.ToBool(dic["OneTimeShopItem"], false);
			}
			if(dic.ContainsKey("Episode")){
				// Only the keys are used: each is turned into an int and marked 1, and the entries
				// are added to the existing dictionary rather than replacing it.
				var eps = ObnedorTools.ToSimpleDictionary(dic["Episode"]);
				foreach(var epr in eps){
					var n = ObnedorTools.ToInt(epr.Key);
					Episode[n] = 1;
				}
			}
		}

		/// <summary>
		/// 指定したセーブスロットをオープンする
		/// </summary>
		/// <param name="index">Index.</param>
		public void OpenSaveSlot(int index)
		{
			// The index is clamped to 0..5, so -1 opens slot 0 and 9 opens slot 5; index 3 sets
			// the bit with value 8.
			if(index < 0){
				index = 0;
			}
			if(index > 5){
				index = 5;
			}
			SaveSlots |= (int)Math.Pow(2, index);

			DataManager.GetDataManager().WriteSaveData();
		}

		public bool isOpenSaveSlot(int index)
		{
			// Uses the same clamping as OpenSaveSlot, so an out-of-range index tests slot 0 or
			// slot 5.
			if(index < 0){
				index = 0;
			}
			if(index > 5){
				index = 5;
			}
			if( (SaveSlots & (int)Math.Pow(2, index)) != 0){
				return true;
			} else {
				return false;
			}
		}
		
		
		/// <summary>
		/// チャプター開始できるようにする
		/// </summary>
		public void SetChapterStart()
		{
			OpenChapterStart = true;
			DataManager.GetDataManager().WriteSaveData();
		}
		
		/// <summary>
		/// 前のシーンからの文の読み直しできるようにする
		/// </summary>
		public void SetReadBack()
		{
			ReadBack = true;
			DataManager.GetDataManager().WriteSaveData();
		}
		
		public void SetEpisode(int number){
			if(number < 0){
				number = 0;
			}
			// Negative numbers are clamped to 0; besides marking the episode, this also sets
			// OpenAllEpisode before saving.
			Episode[number] = 1;
			OpenAllEpisode = true;
			DataManager.GetDataManager().WriteSaveData();
		}
		
		public void SetAllEpisode(){
			// Marks episodes 0 through EpisodeMaxNum - 1, and the save data is written once for
			// each episode.
			for(int i = 0; i < EpisodeMaxNum; i++){
				SetEpisode(i);
			}
		}
		
		public bool isEpisode(int number){
			return OpenAllEpisode;
		}
		
		public void AddWingNum(int iNum){
			// The sum is stored before clamping to 0..WingNumMax, e.g. 3 + 2 first sets 5 and then
			// 4, and each assignment is logged by the setter.
			WingNum += iNum;
			if(WingNum < 0){
				WingNum = 0;
			}
			if(WingNum > WingNumMax){
				WingNum = WingNumMax;
			}
			DataManager.GetDataManager().WriteSaveData();
		}
		
		public void AddStockWingNum(int iNum){
			// Stock wings are not clamped.
			StockWingNum += iNum;
			DataManager.GetDataManager().WriteSaveData();
		}
		
		public void AddCrystalNum(int iNum){
			if(LastSaveDataVersion == 1){
				CrystalNum += iNum;
			} else {
				// In version 2 only spending is handled here: free crystals are used first and any
				// shortfall comes from paid ones, e.g. free 5, paid 20 and a spend of 8 leave free
				// 0 and paid 17. Paid can go below zero, which only logs an error.
				if(iNum <= 0){
					FreeCrystalNum += iNum;
					if(FreeCrystalNum < 0){
						PaidCrystalNum += FreeCrystalNum;
						FreeCrystalNum = 0;
						if(PaidCrystalNum < 0){
							DeviceConsole.Log ("<color=red>Error:有料クリスタルが不足</color>");
						}
					}
				} else {
					// A positive amount changes nothing here, although the save is still written
					// below.
					DeviceConsole.Log ("<color=red>AddPaidCrystalNum()またはAddFreeCrystalNum()を利用すること</color>");
				}
			}
			DataManager.GetDataManager().WriteSaveData();
		}
		public void AddPaidCrystalNum(int iNum){
			PaidCrystalNum += iNum;
			DataManager.GetDataManager().WriteSaveData();
		}
		public void AddFreeCrystalNum(int iNum){
			FreeCrystalNum += iNum;
			DataManager.GetDataManager().WriteSaveData();
		}
		
		/// <summary>
		/// Cleared after use; initParameters starts it as true.
		/// </summary>
		public void SetOneTimeShopItem(){
			OneTimeShopItem = false;
			DataManager.GetDataManager().WriteSaveData();
		}
		
		public void SetDataFromAPIResult(APIUserDataResult data){
			WingNum = data.pocket_wing;
			StockWingNum = data.stock_wing;
			if(LastSaveDataVersion == 1){
				CrystalNum = data.crystal;
			}
			PaidCrystalNum = data.crystal_paid;
			FreeCrystalNum = data.crystal_free;
			ReadBack = data.backlog;
			OpenChapterStart = data.chapter_jump;	//!< Unityローカルの開始フラグにAPIのフラグを合わせる
			// Cleared first so the slot bits match the API flags exactly; each OpenSaveSlot call
			// below also writes the save data.
			SaveSlots = 0;			//!< Unityローカルの開始フラグにAPIのフラグを合わせる
			if(data.saveslot1){
				OpenSaveSlot(0);
			}
			if(data.saveslot2){
				OpenSaveSlot(1);
			}
			if(data.saveslot3){
				OpenSaveSlot(2);
			}
			if(data.saveslot4){
				OpenSaveSlot(3);
			}
			if(data.saveslot5){
				OpenSaveSlot(4);
			}
			FreeWing = data.free_wing;				//!< Unityローカルの開始フラグにAPIのフラグを合わせる
			// Episode keys are added to the existing entries; the OpenAllEpisode value set in this
			// block is then replaced by all_episode below.
			if(data.episode != null){
				foreach(var pair in data.episode){
					var n = ObnedorTools.ToInt(pair.Key);
					Episode[n] = 1;
				}
				OpenAllEpisode = true;
			}
			Debug.Log("all episode: " + data.all_episode);
			OpenAllEpisode = data.all_episode;
			DataManager.GetDataManager().WriteSaveData();
		}
		
		public override string ToString ()
		{
			// The placeholders are not in argument order: 8 and 9 are the paid and free counts,
			// and 10 is the slot mask.
			return string.Format ("[LimiterItems: OpenChapterStart={0}, ReadBack={1}, FreeWing={2}, WingNum={3}, StockWingNum={4}, CrystalNum={5}, CrystalPaidNum={8}, CrystalFreeNum={9}, OneTimeShopItem={6} OpenEpisode={7}, SaveSlots={10}]", 
			OpenChapterStart, ReadBack, FreeWing, WingNum, StockWingNum, CrystalNum, OneTimeShopItem, OpenAllEpisode, PaidCrystalNum, FreeCrystalNum, SaveSlots);
		}
		
		public void FinishConvert1(int freeCrystal)
		{
			// Order matters when this runs while LastSaveDataVersion is 1: CrystalNum is read and
			// reset while it still returns the stored combined count, e.g. 100 with freeCrystal 30
			// gives paid 70 and free 30. Once the version becomes 2, CrystalNum reports 100 as
			// their sum.
			FreeCrystalNum = freeCrystal;
			PaidCrystalNum = CrystalNum - freeCrystal;
			CrystalNum = 0;
			LastSaveDataVersion = 2;

			if(FreeWing){
				// 2^5 - 1 = 31 sets bits 0 to 4, which opens slots 0 through 4, and the other
				// unlock flags are turned on as well.
				SaveSlots = (int)Mathf.Pow(2,5)-1;
				OpenChapterStart = true;
				ReadBack = true;
				OpenAllEpisode = true;
			}
		}
    }
}
