/*
 * Holds the story progress (highest chapter and paragraph reached) and a string flag table, and
 * converts them to and from a key/value dictionary for the save system through the SaveDataBase
 * overrides. initParameters has to run before the progress properties are used, because it creates
 * the EntangledInt holders their getters and setters go through. SetTopChapter and
 * DebugSetTopChapter change progress and then ask DataManager to write the save data. ClearFlowFlg
 * and GetAmountOfChapterHeaderPassed work on Flags by matching text inside its keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ScenarioEngine;

namespace Obnedor
{
	/// <summary>
	/// データマネージャ
	/// </summary>
	public class GameRootData : SaveDataBase
	{
		private const string TOP_CHARACTER = "TopChapter";
		private const string TOP_PARAGRAPH = "TopParagraph";
		private const string FLAGS = "Flags";
		private const string SAVE_DATA_VERSION = "SaveDataVersion";
		/// <summary>
		/// Written to the save dictionary; LastSaveDataVersion receives whatever version a loaded
		/// dictionary held, and keeps 1 if that key is absent.
		/// </summary>
		public int NowSaveDataVersion = 2;	//!< 現在使用している保存データのバージョン
		public int LastSaveDataVersion = 1;	//!< 前回保存したセーブデータのバージョン
		
		EntangledInt _TopChapter;
		/// <summary> ゲーム進行状態：チャプター </summary>
		public int TopChapter { get{ return _TopChapter.Value; } private set{ _TopChapter.Value = value; } }
		EntangledInt _TopParagraph;
		/// <summary> ゲーム進行状態：パラグラフ </summary>
		public int TopParagraph { get{ return _TopParagraph.Value; } private set{ _TopParagraph.Value = value; } }
		
		/// <summary> フラグ管理 第2章以降のフラグ </summary>
		public Dictionary<string,string> Flags {get; set; }
		/// <summary> フラグの一時保管場所 </summary>
		public Dictionary<string,string> TempFlags {get; set; }

		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void initParameters()
		{
			// The holder must exist before the property setter runs, since the setter writes
			// through it.
			_TopChapter = new EntangledInt();
			TopChapter = 1;
			_TopParagraph = new EntangledInt();
			TopParagraph = 1;
			// On iPhone the starting point is overridden to chapter 8, paragraph 1.
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				TopChapter = 8;
				TopParagraph = 1;
			}


			// Only Flags is created here; TempFlags is left unassigned.
			Flags = new Dictionary<string,string>();
		}
		
		/// <summary>
		/// GameRootDataの各フィールドをシリアライズ
		/// </summary>
		/// <returns>シリアライズデータ</returns>
		public override Dictionary<string, object> getDictionaryObjects()
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			
			dic[TOP_CHARACTER] = TopChapter;
			dic[TOP_PARAGRAPH] = TopParagraph;
			dic[FLAGS] = Flags;
			dic[SAVE_DATA_VERSION] = NowSaveDataVersion;

			//シリアライズデータ返却
			return dic;
		}
		
		/// <summary>
		/// 非シリアライズし、GameRootData各フィールドに復元
		/// </summary>
		/// <param name="dic">シリアライズデータ</param>
		public override void setDictionaryObjects(Dictionary<string, object> dic)
		{
			// Each key is optional, and a missing key leaves its field unchanged, so a dictionary
			// without progress keys keeps whatever values were set before, such as the
			// initParameters defaults.
			if(dic.ContainsKey(TOP_CHARACTER)){
				TopChapter = ObnedorTools.ToInt(dic[TOP_CHARACTER]);
			}
			if(dic.ContainsKey(TOP_PARAGRAPH)){
				TopParagraph = ObnedorTools.ToInt(dic[TOP_PARAGRAPH]);
			}
			if(dic.ContainsKey(FLAGS)){
				Flags = Utility.JsonToDictionary<string>(dic[FLAGS]);
			}
			if(dic.ContainsKey(SAVE_DATA_VERSION)){
				LastSaveDataVersion = ObnedorTools.ToInt(dic[SAVE_DATA_VERSION]);
			}
			
		}

		/// <summary>
		/// トップチャプターを設定する
		/// </summary>
		/// <param name="chapt">設定するチャプター</param>
		/// <param name="para">設定するパラグラフ</param>
		public void SetTopChapter(int chapt, int para)
		{
			//チャプタ取得後
			if(TopChapter <= chapt)
			{
				//未経験チャプターの時は、チャプター進行状態を更新
				if(TopChapter < chapt)
				{
					// A newer chapter replaces both values, e.g. top 3/5 and a call with (4,2)
					// gives 4/2; the paragraph check below is then false because the paragraph
					// already equals para.
					TopChapter = chapt;
					TopParagraph = para;
				}

				// Within the same chapter only the paragraph can rise: top 3/5 with (3,7) gives
				// 3/7, and (3,4) leaves 3/5; an older chapter such as (2,9) changes nothing.
				if(TopParagraph < para)
				{
					TopParagraph = para;
				}
			}
			// The save is written even when neither value changed.
			DataManager.GetDataManager().WriteSaveData();
			
		}

		/// <summary>
		/// デバッグ用にトップチャプターを設定する
		/// </summary>
		/// <param name="chapt">設定するチャプター</param>
		/// <param name="para">設定するパラグラフ</param>
		public void DebugSetTopChapter(int chapt, int para)
		{
			// Sets both values without comparing them to current progress, so progress can also go
			// down, and removes the pass_ flags before saving.
			TopChapter = chapt;
			TopParagraph = para;			
			ClearFlowFlg();
			DataManager.GetDataManager().WriteSaveData();
		}

		/// <summary>
		/// パス済みを表すフラグをクリアする
		/// </summary>
		public void ClearFlowFlg()
		{
			//既存のtagを消さないといけない
			if( Flags==null || Flags.Count == 0 )
			{
				return;
			}
			
			// Keys are copied to an array first because removing entries from a Dictionary while
			// enumerating its Keys throws.
			string[] keys = new string[Flags.Count];
			Flags.Keys.CopyTo(keys, 0);
			foreach( string key in keys )
			{
				//パスしたページ
				if(key.StartsWith("pass_"))
				{
					Debug.Log( "clear flag " + key );
					Flags.Remove(key);
				}

			}

		}

		/// <summary>
		/// 章ヘッダーを通過したことを表すフラグの数をカウント
		/// </summary>
		/// <returns>章ヘッダー通過フラグの数</returns>
		public int GetAmountOfChapterHeaderPassed()
		{
			int levelCount = 0;
			
			if(Flags != null && Flags.Count > 0)
			{
				foreach( string key in Flags.Keys )
				{
					DeviceConsole.Log("key = " + key);
					//文字で検索
					if(key.IndexOf("_se_cp_") >= 0)
					{
						// Counts every key that contains _se_cp_ anywhere, not only keys that
						// start with it.
						levelCount ++;
						DeviceConsole.Log("Count upped " + levelCount);
					}
					
				}
			}
			
			return levelCount;
		}
		
		public bool IsRequireMinimumSet()
		{
			return true;
		}
		
		public static int NextLoadChapter(int chapter, int paragraph){
			// Chapter 1 up to paragraph 2 reloads chapter 1; any other position gives the
			// following chapter, e.g. (1,3) gives 2 and (5,1) gives 6.
			if( chapter == 1 && paragraph <= 2 ){
				return 1;
			} else {
				return chapter+1;
			}
		}
	}
}
