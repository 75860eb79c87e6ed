using UnityEngine;
using System.Collections.Generic;

namespace Obnedor
{
	/// <summary>
	/// セーブ情報統括クラス
	/// </summary>
    public abstract class SaveDataBase
    {
		/// <summary>
		/// 各パラメータを初期化する
		/// </summary>
		public virtual void initParameters(){}
		/// <summary>
		/// 情報をJsonで出力できるようシリアライズを行う
		/// </summary>
		/// <returns>シリアライズ済情報</returns>
		public abstract Dictionary<string, object> getDictionaryObjects();
		/// <summary>
		/// Jsonから読んだ情報を復元させて各クラスへ持って行く
		/// </summary>
		/// <param name="dic">Json情報</param>
		public abstract void setDictionaryObjects(Dictionary<string, object> dic);
    }
}
