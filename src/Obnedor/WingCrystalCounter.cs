/*
 * Keeps the wing and crystal counts on screen and handles the counter's buttons. Update copies
 * both counts from the limiter items into the main and sub labels every frame, and sets the
 * free-wing mark and sub window from current state. Press and Release only change bOnPress and the
 * tween, and Update turns that flag into the sub window's visibility.
 */
using UnityEngine;

namespace Obnedor {

	/// <summary>
	/// トップページ用羽根数－クリスタル数カウンタ
	/// 
	/// </summary>
	public class WingCrystalCounter : MonoBehaviour {

		[SerializeField] private	UILabel				wing;
		[SerializeField] private	UILabel				crystal;
		[SerializeField] private	UILabel				wing_sub;
		[SerializeField] private	UILabel				crystal_sub;
		[SerializeField] private	GameObject			SubWindow;
		[SerializeField] private	TweenScale			tweenScale;

		[SerializeField] private	GameObject			FreeWing;
		[SerializeField] private	GameObject			optionButton;

		// DataManager
		private DataManager		dataManager;
		/// <summary>
		/// Set by Press and cleared by Release; Update shows or hides the sub window from it each
		/// frame.
		/// </summary>
		private	bool			bOnPress = false;

		// Use this for initialization
		void Start () {
			CommonManager commonManager = CommonManager.GetInstance();
			dataManager = commonManager.GetOptionManager<DataManager>();
		}
	
		// Update is called once per frame
		void Update () {
			wing.text		= dataManager.limiterItems.StockWingNum.ToString();
			wing_sub.text	= wing.text;
			crystal.text	= dataManager.limiterItems.CrystalNum.ToString ();
			crystal_sub.text= crystal.text;

			if (dataManager.limiterItems.FreeWing) {
				FreeWing.SetActive(true);
			} else {
				FreeWing.SetActive(false);
			}

			if (bOnPress) {
				SubWindow.SetActive(true);
			} else {
				SubWindow.SetActive(false);
			}
		}

		public	void	Press() {
			SubWindow.SetActive(true);
			tweenScale.enabled	= true;
			// Resetting the tween replays the scale animation from its start on every press.
			tweenScale.ResetToBeginning();
			bOnPress = true;
		}

		public	void	Release() {
			tweenScale.enabled	= false;
			bOnPress = false;
		}


		public	void OnFreeWing() {
			// Does nothing when canDoAfterTouch returns false.
			if (!dataManager.canDoAfterTouch()) {
				return;
			}

			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts("不死鳥の羽根","『不死鳥の羽根』\nを所有しています\n\n今後は金の羽根を消費せずに、\nストレスフリーでお楽しみいた\nだけます！　　　　　　　　　");
			popup.SetButtonLeft("ＯＫ", delegate { return; });
		}

		public	void OnCrystaInfo() {
			CrystalInfoPopup.Create();			
		}

		public	void OnTradeInfo() {
			// The guide page opens only when TryConnect returns true.
			if (CommonManager.TryConnect(null)) {
				Application.OpenURL(DataManager.URL_UserGuideTrade);
			}
		}

	}
}
