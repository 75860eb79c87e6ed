/*
 * Decides how a wing is spent when play needs one. With FreeWing set it only runs the callbacks.
 * With pocket or stock wings it either spends one at once with a falling-wing effect (auto-use) or
 * asks through a popup, and with neither it opens a purchase popup. The popups call back into the
 * Yes, No, Complete and Buy methods here. flagCallback runs as soon as a wing is spent, and
 * restartCallback once the flow completes, after which this object destroys itself. Buying first
 * restores past purchases and registers status with the server, then starts a store purchase of
 * one wing that is spent on success.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
		public class UseWingOperation : MonoBehaviour
		{
				[SerializeField] private GameObject WingFall;
				[SerializeField] private Pattern10Animation P10A;


				//内部データ

				private SceneBase sceneBase = null;
				private CommonManager commonManager = null;
				private DataManager dataManager = null;
				/// <summary>
				/// Runs right after a wing is spent, before any completion popup.
				/// </summary>
				private System.Action flagCallback = null;
				//つばさ購入後の再起動に使われる
        private System.Action restartCallback = null;
				//ペトラ課金
				private ShopObject shopObject = null;
				/// <summary>
				/// Set by BuyAndUseOneWing. Update starts the coroutine, and the coroutine clears
				/// this flag in its first synchronous step, so it starts only once.
				/// </summary>
				private bool bBuyAndUseOneWing = false;

				/// <summary>
				/// Written by RestoreData and read by _BuyOneWing after the restore finishes.
				/// </summary>
				private RestorePopup.Status reStatus;


				// Use this for initialization
				void Awake ()
				{
						dataManager = DataManager.GetDataManager ();
						// Hidden until an auto-use branch shows it as the wing effect.
						WingFall.SetActive (false);
				}

				IEnumerator Start ()
				{
						sceneBase = ObnedorTools.FindObject<SceneBase> ();
						commonManager = CommonManager.GetInstance ();
						// The order of checks sets the priority: free wing, then pocket wings,
						// then stock wings, then purchase.
						if (dataManager.limiterItems.FreeWing == true) {
								//永久羽のときはそのまま再起動
								DoFlagCallback ();
								DoRestartCallback ();
                Destroy(base.gameObject);

						} else if (dataManager.limiterItems.WingNum > 0) {
								// ポケット羽を消費可能な場合

								if (dataManager.systemSaveData.AutoUseWing == true) {
										// オートユースの時はそのまま羽を消費させる
										WingFall.SetActive (true);
										dataManager.UsePocketWing ();
										DoFlagCallback ();
										DoRestartCallback ();
										// Callbacks run before the 4.2 s wait, so the restart
										// begins while the effect plays; the object is destroyed
										// only after the wait.
										yield return new WaitForSeconds (4.2f);
                    Destroy(base.gameObject);
								} else {
										// ポポーンの羽を消費するか聞く
										yield return new WaitForSeconds (0.5f);
										// Pocket-wing path without auto-use: UseWingPopup later
										// calls YesUseWing or NoUseWing.
										GameObject popup = ObnedorTools.
		CreateFromResourcePrefabInParent ("Prefabs/Popup/UseWingPopup",
				commonManager.popupRoot);
										UseWingPopup UWP = popup.GetComponent<UseWingPopup> ();
										UWP.InitParameter (this);
								}

						} else if (dataManager.limiterItems.StockWingNum > 0) {
								// ストック羽を消費可能な場合

								//オートユースの場合の処理
								if (dataManager.systemSaveData.AutoUseWing == true) {
										// オートユースの時はそのまま羽を消費させる
										WingFall.SetActive (true);
										dataManager.UseStockWing ();
										DoFlagCallback ();
										DoRestartCallback ();
										yield return new WaitForSeconds (4.2f);
										Destroy(base.gameObject);
								} else {
										yield return new WaitForSeconds (0.5f);
										GameObject popup = ObnedorTools.
										   	CreateFromResourcePrefabInParent ("Prefabs/Popup/UseStockWingPopup",
				commonManager.popupRoot);
										UseStockWingPopup USWP = popup.GetComponent<UseStockWingPopup> ();
										USWP.InitParameter (this);
								}

						} else {
								// どちらの羽もない場合

								//オートユースの場合でも、購入画面に行かないといけないので処理は変わらないと判断

								yield return new WaitForSeconds (0.5f);
								// No wings of either kind: the purchase popup opens whether or not
								// auto-use is on.
								GameObject popup = ObnedorTools.
						CreateFromResourcePrefabInParent ("Prefabs/Popup/BuyWingPopup", 
				commonManager.popupRoot);
								BuyWingPopup BWP = popup.GetComponent<BuyWingPopup> ();
								BWP.InitParameter (this);
						}
						
				}


				void Update ()
				{
						// Starting the coroutine from Update rather than directly from
						// BuyAndUseOneWing; the flag is cleared inside it.
						if (bBuyAndUseOneWing == true) {
								StartCoroutine (BuyAndUseOneWing_co ());
						}
				}
				//--------------- event 

				public void SetRestartCallBack (System.Action callback)
				{
						this.restartCallback = callback;
				}

        public void SetFlagCallback(System.Action callback)
        {
            this.flagCallback = callback;
        }

				private void DoRestartCallback ()
				{
						if (restartCallback == null)
								return;
						restartCallback ();
				}
				private void DoFlagCallback ()
				{
						if (flagCallback == null)
								return;
						flagCallback ();
				}



				//-------------------------------
				// button function 

				public void YesUseWing ()
				{
					// The pocket wing and flagCallback happen here. restartCallback waits until
					// CompleteUseWing is called.
					dataManager.UsePocketWing();
					DoFlagCallback();

					GameObject popup = ObnedorTools.
				CreateFromResourcePrefabInParent("Prefabs/Popup/CompleteUseWingPopup",
						commonManager.popupRoot);
					CompleteUseWingPopup CUWP = popup.GetComponent<CompleteUseWingPopup>();
					CUWP.InitParameter(this);
				}

				/// <summary>
				/// Declining goes to DataLoad on WindowsPlayer and to GameMain elsewhere.
				/// </summary>
				public void NoUseWing ()
				{
						// データロードのアダプター的なシーンが用意されているわけでないので

						if (Application.platform == RuntimePlatform.WindowsPlayer)
								sceneBase.SceneChange ("DataLoad");
						else
								sceneBase.SceneChange ("GameMain");
				}

				//つばさ消費指定後の再起動処理
				public void CompleteUseWing ()
				{
						StartCoroutine (CompleteUseWing_co ());
				}

				IEnumerator CompleteUseWing_co ()
				{
						// Runs the restart callback, then destroys this object; the yield only
						// makes the method a coroutine.
						DoRestartCallback ();
						Destroy (base.gameObject);
					yield return null;

				}

				public void YesUseStockWing ()
				{
						dataManager.UseStockWing ();
						DoFlagCallback ();

						GameObject popup = ObnedorTools.
		CreateFromResourcePrefabInParent ("Prefabs/Popup/CompleteUseStockWingPopup",
			commonManager.popupRoot);
						CompleteUseStockWingPopup CUWP = popup.GetComponent<CompleteUseStockWingPopup> ();
						CUWP.InitParameter (this);
				}

				public void NoUseStokWing ()
				{
						// Unlike NoUseWing, declining a stock wing always goes to GameMain.
						sceneBase.SceneChange ("GameMain");
				}

				//ぺとら消費後の再起動処理
				public void CompleteUseStockWing ()
				{
						DoRestartCallback ();
						Destroy (base.gameObject);
				}

				public void BuyOneWing ()
				{
						StartCoroutine (_BuyOneWing ());
				}

				IEnumerator RestoreData (bool bSilent)
				{

						// Reset so that a status from an earlier restore is not read if this one
						// ends early.
						reStatus = RestorePopup.Status.Non;

						RestorePopup popup = RestorePopup.Create (base.gameObject, true, true, bSilent);

						// Polls each frame until the popup finishes, copies its status, then
						// destroys it.
						while (popup.isFinish () == false) {	// popup 終了待ち
								yield return null;
						}
						reStatus = popup.status;
						popup.DestroyObject ();
				}



				IEnumerator _BuyOneWing ()
				{

						// ミニインジケータ表示
						if (Indicator.isShow () == false)
								Indicator.Show (30.0f);




						// レストアするかどうか訊ねる前に、レストアを実行する
						yield return StartCoroutine (RestoreData (true));
	
						// A successful restore means earlier purchases were applied, so the user
						// is sent to TopMenu instead of buying.
						if (reStatus == RestorePopup.Status.RestoreSuccess)
						{
								Indicator.Stop ();
								TwoButtonPopup twoButtonPopup = TwoButtonPopup.Create ();
								twoButtonPopup.SetTexts ("反映されていないアイテム", 
										"ゲームに反映されていない購入済みのアイテムがありました。\n" +
										"正しく反映されましたので、一度メインメニューでご確認下さい。");
								twoButtonPopup.SetButtonLeft ("ＯＫ", () => sceneBase.SceneChange ("TopMenu"));
								yield break;
						} else {
								// EGSとの通信
								// force main status の送信
								APICallForceMainStatus api = base.gameObject.AddComponent<APICallForceMainStatus> ();
								yield return StartCoroutine (api.Call ());

								Indicator.Stop ();
								// エラーのときは続行不能
								if (api.responseType != APICallForceMainStatus.ResponseType.Registed) {
										// Any response other than Registed ends the flow with no
										// popup shown.
										yield break;
								}

								// If the registered status leaves stock wings, nothing is bought
								// and the user is sent to TopMenu.
								if (dataManager.limiterItems.StockWingNum > 0) {
										TwoButtonPopup twoButtonPopup = TwoButtonPopup.Create ();
										twoButtonPopup.SetTexts ("反映されていないアイテム", 
												"ゲームに反映されていない購入済みのアイテムがありました。\n" +
												"正しく反映されましたので、一度メインメニューでご確認下さい。");
										twoButtonPopup.SetButtonLeft ("ＯＫ", () => sceneBase.SceneChange ("TopMenu"));

								} else {
										// 課金購入
										BuyAndUseOneWing ();
								}
						}
				}

				public void GotoShop ()
				{
						sceneBase.SceneChange ("Shop");

				}

				public void GotoTitle ()
				{
						GotoMenu ();
				}

				public void GotoMenu ()
				{
						sceneBase.SceneChange ("TopMenu");

				}

				public void BuyAndUseOneWing ()
				{
						// Offline shows an error popup that leads to Splash. Online only sets the
						// flag for Update.
						if (!MFRequest.isConnected) {
								TwoButtonPopup TW = TwoButtonPopup.Create ();
								TW.SetTexts ("お知らせ", "通信エラーが発生しました\n通信できる状態か\n確認してください。");
								TW.SetButtonRight ("ＯＫ", () => sceneBase.SceneChange ("Splash", FadeType.Now_Now));
						} else {
								bBuyAndUseOneWing = true;
						}
				}

				IEnumerator BuyAndUseOneWing_co ()
				{
						bBuyAndUseOneWing = false;

						// ミニインジケータ表示
						Indicator.Show (30.0f);
				
						string productID = null;

						// The shop object is created once and reused on later purchases; its
						// init-error callback leads to Splash.
						if (shopObject == null) {
								GameObject go = ObnedorTools.CreateFromResourcePrefabInParent ("Prefabs/Payment/ShopObject", base.gameObject);
								shopObject = go.GetComponent<ShopObject> ();
								shopObject.SetCheckProductErrorReturnCallBack(OnBuyInitError);
								shopObject.SetPopupSize2Mini ();

						}

						DeviceConsole.Log ("BuyAndUseOneWing_co -> make ShopObject");

						// Polls every 0.1 s. Null means the store is not ready, and a string
						// longer than 2 characters is a product id. "NG" stops silently, and
						// anything else shows a not-found popup.
						while (true) {
								productID = shopObject.GetOneWingProductID ();
				
								if (productID == null) {
										// ストア処理完了待ち
										DeviceConsole.Log ("wait product init");
										TextVRAM.addText ("wait product init");
										yield return new WaitForSeconds (0.1f);

								} else {
										if (productID.Length > 2) {
												// ストア処理成功
												DeviceConsole.Log ("got product list");
												TextVRAM.addText ("got product list");
												break;

										} else if (productID.CompareTo ("NG") == 0) {
												DeviceConsole.Log ("product list not got !!! (http error)");
												yield break;

										} else {
												TextVRAM.addText ("product init error");
												DeviceConsole.Log ("product init error !!! (not found the item)");
												TwoButtonPopup tbp = TwoButtonPopup.Create ();
												tbp.SetTexts ("エラー", "アイテムが見つかりません。");
												tbp.SetButtonLeft ("戻る", GotoTitle);
												yield break;
										}
								}

						}
						DeviceConsole.Log ("product init end");
						TextVRAM.addText ("product init end");

						//メッセージの作成
						string mess = string.Format ("[n]ご購入ありがとうございました\n\nストックの羽根：{0}⇒[a]{1}", 0, 1);
						// The message fixes the stock as 0⇒1, matching the _BuyOneWing path that
						// buys only when stock is zero. The [n] and [a] placeholders are replaced
						// with colour tags chosen below.
						MenuMusicplayer MMP = commonManager.GetOptionManager<MenuMusicplayer> ();

						// メッセージ内容の色設定※現在の色だと暗いところの色と明るいところの色に分かれているので色の制御を行う
						if (MMP.bStoppedByGameMain == true) {
								mess = mess.Replace ("[n]", "[ffffff]");
								mess = mess.Replace ("[a]", "[00ffff]");
						} else {
								mess = mess.Replace ("[n]", "[321400]");
								mess = mess.Replace ("[a]", "[0000ff]");
						}
		
						// True only means the purchase started; the result arrives later through
						// OnBuySuccess or OnBuyError.
						if (shopObject.BuyItem (productID, OnBuySuccess, OnBuyError, mess)) {
								// ストア購入処理起動成功
								DeviceConsole.Log ("Buy Item Started");
								TextVRAM.addText ("Buy Item Started");

						} else {
								// ストア購入処理起動失敗
								DeviceConsole.Log ("Buy Item Start Error");
								TextVRAM.addText ("Buy Item Start Error");
								TwoButtonPopup tbp = TwoButtonPopup.Create ();
								tbp.SetTexts ("エラー", "アイテムが見つかりません。");
								tbp.SetButtonLeft ("戻る", GotoTitle);
						}
				}
				//******************

				public void OnBuySuccess ()
				{
						StartCoroutine (BuySuccess ());
				}


				IEnumerator BuySuccess ()
				{
            
						// EGS再入
						APICallForceMainStatus api = base.gameObject.AddComponent<APICallForceMainStatus> ();
						yield return StartCoroutine (api.Call ());

						// Failure ends silently, so the purchased stock wing is not spent here.
						if (api.responseType != APICallForceMainStatus.ResponseType.Registed) {
								yield break;
						}
             
						// 1つ消費
						dataManager.UseStockWing ();
                        DoFlagCallback();

						// Reuses the completion popup from YesUseStockWing after spending the
						// bought wing.
						GameObject popup = ObnedorTools.
				CreateFromResourcePrefabInParent ("Prefabs/Popup/CompleteUseStockWingPopup",
				commonManager.popupRoot);
						CompleteUseStockWingPopup CUWP = popup.GetComponent<CompleteUseStockWingPopup> ();
						CUWP.InitParameter (this);
				}

				public void OnBuyInitError ()
				{
						sceneBase.SceneChange ("Splash", FadeType.Now_Now);
				}

				/// <summary>
				/// Re-runs Start from the top, so the wing counts and auto-use setting are
				/// evaluated again.
				/// </summary>
				public void OnBuyError ()
				{
						//ペトラでエラーがあったとき、最初の処理に差し戻す

						StartCoroutine (Start ());

				}


				public void NotBuyWing ()
				{
						//ぺとら購入しない場合、最初の処理に差し戻す

						StartCoroutine (Start ());
				}

				public void OnWingTweenStart ()
				{
						P10A.enabled = true;

						// Enables P10A and calls its Awake and Start directly, so it is
						// reinitialised each time the tween starts.
						P10A.Awake ();
						P10A.Start ();						
				}

				public void OnWingTweenFinish ()
				{
				}
		}
}
