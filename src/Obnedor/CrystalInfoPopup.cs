/*
 * Shows the paid and free crystal counts right-aligned. Create stops the indicator, instantiates
 * the prefab under the popup root and calls Init. Init reads both counts, takes the digit count of
 * the larger one, and pads the shorter number on the left so both labels line up.
 */
using UnityEngine;

namespace Obnedor {
	/// <summary>
	///	クリスタル情報ポップアップ
	/// </summary>
	public class CrystalInfoPopup : MonoBehaviour {
		
		/// <summary>
		/// プレハブパス
		/// </summary>
		private const string PrefabPath = "Prefabs/Popup/CrystalInfoPopup";

		#region Parameter
		[SerializeField]
		private UILabel payCrystalCountLabel;			//有料クリスタル値
		[SerializeField]
		private UILabel freeCrystalCountLabel;			//無料クリスタル値
		private bool isPush;
		#endregion

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init () {
			
			var limitData = DataManager.GetDataManager().limiterItems;
			
			//クリスタルの数を取得
			int payCrystalCount = limitData.PaidCrystalNum;
			int freeCrystalCount = limitData.FreeCrystalNum;
			
			//最も多いクリスタル数の桁数を取得
			int totalDigitCount = 0;
			// Starting from 0 makes the width that of the largest count; for example, paid 1200
			// and free 35 give 4 digits.
			totalDigitCount = Mathf.Max (totalDigitCount, payCrystalCount);
			totalDigitCount = Mathf.Max (totalDigitCount, freeCrystalCount);
			int digit = totalDigitCount.ToString().Length;
			
			//取得したクリスタルの数を文字列に変換する(位置合わせのためにスペースで埋める)
			payCrystalCountLabel.text = this.GetPaddingNum (digit, payCrystalCount);
			freeCrystalCountLabel.text = this.GetPaddingNum (digit, freeCrystalCount);
			
		}
		
		/// <summary>
		/// 指定桁数に値の足りないスペースを開ける、x埋め
		/// </summary>
		/// <returns>Paddingした数値の文字列</returns>
		/// <param name="digit">桁数</param>
		/// <param name="num">数値</param>
		private string GetPaddingNum (int digit, int num) {
			string numStr = num.ToString ();				//数値を文字に変換
			int curDigit = numStr.Length;					//数値の桁数
			//桁数の少ない場合
			if ( curDigit < digit ) {
				// Each missing digit adds two spaces: 35 padded to 4 digits gets two missing
				// digits, so it is prefixed with four spaces.
				for (int i = 0; i < digit - curDigit; i++) {			//足りないスペース分更に文字列に入れる
					numStr = "  " + numStr;
				}
			}
			return numStr;
		}
		
		/// <summary>
		/// aboutボタンを押したときのポップアップを生成する
		/// </summary>
		public static CrystalInfoPopup Create () {
			Indicator.Stop ();		//ポップアップにインジケータが被らないように止める
			CrystalInfoPopup popup = ObnedorTools.CreateFromResourcePrefabInParent<CrystalInfoPopup> (PrefabPath, CommonManager.GetInstance().popupRoot);		//ポップアップ生成
			popup.Init ();													//ポップアップ初期化
			return popup;
		}

	}//End class
}//End namespace
