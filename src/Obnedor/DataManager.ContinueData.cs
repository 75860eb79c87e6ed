/*
 * Holds the point a story resumes from (chapter, sub-chapter, file, page, last text, date text and
 * string flags) and converts it to and from a dictionary through the SaveDataBase overrides. Every
 * path that changes the position goes through setSavePosition or copy, and both ask DataManager to
 * write the save data at once. A fresh object carries the default start position with empty date
 * text, which isInitialized reports as not yet saved.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace Obnedor
{
	/// <summary>
    /// 続きから再生用データ
    /// </summary>
    public class ContinueData : SaveDataBase
	{
        /// <summary>
        /// 章
        /// </summary>
        private EntangledInt _Chapter;
        /// <summary>
        /// 章
        /// </summary>
        public int Chapter { get { return _Chapter.Value; } private set { _Chapter.Value = value; } }

		/// <summary>
		/// サブ章
		/// </summary>
		private EntangledInt _SubChapter;
		/// <summary>
		/// サブ章
		/// </summary>
		public int SubChapter { get { return _SubChapter.Value; } private set { _SubChapter.Value = value; } }


		/// <summary>
		/// ファイル名
		/// </summary>
		public string Filename { get; private set; }

        /// <summary>
        /// ページ
        /// </summary>
        private EntangledInt _Page;
        /// <summary>
        /// ページ
        /// </summary>
        public int Page { get { return _Page.Value; } private set { _Page.Value = value; } }

        /// <summary>
        /// テキスト
        /// </summary>
        public string LastText { get; private set; } 

        /// <summary>
        /// 日付テキスト
        /// </summary>
        public string DateText { get; private set; } 

        /// <summary>
        /// フラグ
        /// </summary>
        public Dictionary<string, string> Flags { get; private set; }


	    /// <summary>
	    /// 初期化
	    /// </summary>
        public ContinueData()
	    {
            // Constructing an object already reaches setSavePosition, so it also triggers a save
            // write whenever a DataManager is available.
            initParameters();
	    }

		public override void initParameters()
		{
            _Chapter = new EntangledInt();
            _SubChapter = new EntangledInt();
            _Page = new EntangledInt();

            // Page 00 becomes 1 inside setSavePosition, and the empty date text keeps
            // isInitialized false for this default position.
            setSavePosition(1, 01, "cp1/cp1-101.txt", 00, "はじめから", "", new Dictionary<string, string>());
        }

        /// <summary>
        ///   <para>初期化確認.</para>
        /// </summary>
        /// <returns>
        /// <para>確認結果 true:初期化済み　false:未初期化</para>
        /// </returns>
        public bool isInitialized()
        {
            // Only the date text is checked, so a position set with any non-empty date counts as
            // initialized even if the other fields still hold defaults.
            if(string.IsNullOrEmpty(DateText))
            {
                return false;
            }
            return true;
        }

        public override Dictionary<string, object> getDictionaryObjects()
        {
	        // まだ初期化されていないならする
	        if (_Chapter == null)
	        {
		        // The integer properties read through the wrappers, so they must exist first; this
		        // resets every field to the defaults and also writes the save data.
		        initParameters();
	        }

	        Dictionary<string,object> hash = new Dictionary<string, object>();
	        hash["Chapter"] = Chapter;
	        hash["SubChapter"] = SubChapter;
	        hash["Filename"] = Filename;
	        hash["Page"] = Page;
	        hash["LastText"] = LastText;
	        hash["DateText"] = DateText;
	        hash["Flags"] = Flags;
	        return hash;
        }

        public override void setDictionaryObjects(Dictionary<string, object> dic)
        {
            // All seven keys must be present; if any is missing the current values stay as they
            // are, with no error raised.
            if (dic.ContainsKey("Chapter") &&
                dic.ContainsKey("SubChapter") &&
                dic.ContainsKey("Filename") &&
                dic.ContainsKey("Page") &&
                dic.ContainsKey("LastText") &&
                dic.ContainsKey("DateText") &&
                dic.ContainsKey("Flags"))
            {
				Dictionary<string,string> fl = new Dictionary<string, string>();
				// If Flags is not a dictionary of objects, the position is restored with an empty
				// flag set; each value is cast to string, so a non-string value throws
				// InvalidCastException.
				Dictionary<string, object> o = dic["Flags"] as Dictionary<string, object>;
				if(o != null)
				{
					foreach(KeyValuePair<string, object> p in o)
					{
						fl.Add(p.Key, (string)p.Value );
					}
				}
				// Numbers pass through ToInt and the strings are cast directly; this call also
				// writes the save data.
				setSavePosition(dic["Chapter"].ToInt(), dic["SubChapter"].ToInt(), (string)dic["Filename"], dic["Page"].ToInt(), (string)dic["LastText"], (string)dic["DateText"], fl);
            }
        }

		/// <summary>
		/// 状態をセットして保存
		/// </summary>
		/// <param name="chapter"> 章  </param>
		/// <param name="subchapter"> サブ章 </param>
		/// <param name="filename"> ファイル名  </param>
		/// <param name="page"> ページ </param>
		/// <param name="lasttext"> 現在のテキスト </param>
		/// <param name="datetext"> 日付テキスト </param>
		/// <param name="flags"> フラグ</param>
		public void setSavePosition(int chapter, int subchapter, string filename, int page, string lasttext, string datetext, Dictionary<string,string> flags)
		{
			// ページは必ず１以上
			if( page == 0 )
			{
				// Only exactly 0 is replaced, so page 0 becomes 1 while negative pages pass
				// through unchanged.
				page = 1;
			}

			Chapter = chapter;
			SubChapter = subchapter;
			Filename = filename;
			Page = page;
			LastText = lasttext;
			DateText = datetext;
			Flags = flags;

			// ここで書き込みしておく
			if(DataManager.GetDataManager() != null)
			{
				// The write is skipped when no DataManager exists, so values set then stay only in
				// memory.
				DataManager.GetDataManager().WriteSaveData();
			}
		}

        /// <summary>
        /// クローン
        /// 主にシーン間でデータを受け渡すために使います
        /// </summary>
        /// <param name="cd"></param>
        public void copy(ContinueData cd)
        {
            Chapter = cd.Chapter;
            SubChapter = cd.SubChapter;
            Filename = cd.Filename;
            Page = cd.Page;
            LastText = cd.LastText;
            DateText = cd.DateText;
            
            // ハッシュはDeeepCopyで
            Dictionary<string,string> tmp = new Dictionary<string, string>();
            // A new dictionary is built so later flag changes on either object do not show up in
            // the other.
            foreach( KeyValuePair<string, string> kvp in cd.Flags)
			{
				tmp.Add(kvp.Key, kvp.Value);
			}
            Flags = tmp;
            // ここで書き込みしておく
            DataManager.GetDataManager().WriteSaveData();
        }
    }
}
