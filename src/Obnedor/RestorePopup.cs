/*
 * Coroutine popup that restores store purchases and then refreshes the player's status, driven by
 * four flags set at creation. Start checks the connection, asks PaymentManager how many items need
 * restoring and polls its state, then restores, reports that nothing is needed, or finishes with
 * an error status. Store errors come back through the Error callback, which leads to GotoTop. A
 * successful restore runs FinishOperation. Owners poll isFinish and then call DestroyObject, since
 * the popup never destroys itself.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Obnedor
{
	public class RestorePopup : MonoBehaviour {

		const string PrefabPath = "Prefabs/Popup/RestorePopup";

		// シーン
		SceneBase sceneBase;

		// フラグ
		bool bFinish;				// 終了したか
		/// <summary>
		/// When true, a non-zero count restores without asking and a zero count finishes without a
		/// notice.
		/// </summary>
		bool bDispAtExist;			// 無いときも表示するか
		/// <summary>
		/// When true, an offline start is refused, and a restore error returns the game to the
		/// Splash scene instead of finishing.
		/// </summary>
		bool bForce = true;			// 失敗したらトップに戻す
		/// <summary>
		/// When true, no dialogs are shown and every path ends by setting bFinish.
		/// </summary>
		bool bSilent = false;		// メッセージを出さないか

		// 決済マネージャのスクリプト
		PaymentManager paymentManager;

		public enum Status{ Non , NetworkError , GetNumberError , NotNeedRestore , RestoreSuccess , RestoreError };
		public Status status;

		public static RestorePopup Create( GameObject top , bool _bDispAtExist = true , bool _bForce = true ,bool _bSilent = false)
		{
            RestorePopup rPopup = ObnedorTools.CreateFromResourcePrefabInParent<RestorePopup>(PrefabPath,top);
			// Awake has already run during instantiation, but Start has not, so these flags are in
			// place before Start reads them.
			rPopup.setInitParam( _bDispAtExist , _bForce ,_bSilent);
			return rPopup;
		}

		private void setInitParam(bool _bDispAtExist , bool _bForce ,bool _bSilent)
		{
			this.bDispAtExist = _bDispAtExist;
			this.bForce = _bForce;
			this.bSilent = _bSilent;
		}

        void Awake()
        {
            this.bFinish = false;
            this.status = Status.Non;
           	paymentManager = gameObject.GetComponent<PaymentManager>();
			sceneBase = ObnedorTools.FindObject<SceneBase>();
        }
		
		// Use this for initialization
        IEnumerator Start () {
			// The connection is checked only when bForce is set, so with bForce false an offline
			// device still goes on to the count query. In the non-silent case bFinish stays false,
			// and the OK button leaves for the Splash scene.
			if(!MFRequest.isConnected && bForce) {
                this.status = Status.NetworkError;
                if (bSilent) {
                    Finished();
                }
                else {
                    TwoButtonPopup TW = TwoButtonPopup.Create();
                    TW.SetTexts("お知らせ","通信エラーが発生しました\n通信できる状態か\n確認してください。");
                    TW.SetButtonRight( "ＯＫ" , delegate(){
                        sceneBase.SceneChange("Splash",FadeType.Now_Now);
                    } );
                }
                yield break;
			}

			Indicator.Show(30);

			yield return new WaitForSeconds( 0.5f );

			paymentManager.GetRestoreItemNum();
			while(paymentManager.state == PaymentManager.State.GettingRestoreNum){ yield return null; }

			Indicator.Stop();

			if( paymentManager.state == PaymentManager.State.GetRestoreNumSuccess ){
				DeviceConsole.Log("restore num = "+paymentManager.actionMessage);
				// actionMessage carries the count as text. For example, "2" gives 2, which is
				// above zero, so a restore starts.
				if( paymentManager.actionMessage.ToInt() > 0 ){
					if (bSilent) {
						StartRestore();
					} else if( bDispAtExist ){
						// 同意確認バージョンではリストアを行う
						StartRestore();
					}else{
						TwoButtonPopup TW = TwoButtonPopup.Create();
						TW.SetTexts("お知らせ","正常にお渡しできなかった購入済みアイテム（羽根など）があります。\n購入情報の復元を行います。");
						TW.SetButtonLeft( "はい" , delegate () {StartRestore();} );
					}
				}else{
					this.status = Status.NotNeedRestore;
					if (bSilent) {
						Finished();
					} else if( bDispAtExist ){
						Finished();
					}else{
						TwoButtonPopup TW = TwoButtonPopup.Create();
						TW.SetTexts("お知らせ","お渡ししていない\nアイテムはありません。");
						TW.SetButtonLeft( "ＯＫ" , delegate () {Finished();} );
					}
				}
			}else{
				this.status = Status.GetNumberError;
				Finished();
			}
		}
		
		// リストアを開始する
		void StartRestore()
		{
			StartCoroutine( this.StartRestoreBody() );
		}
		
		IEnumerator StartRestoreBody()
		{
			Indicator.Show(30);

			paymentManager.Error = new System.Action( this.Error );
			paymentManager.Restore_StoreKit();

			yield return null; // 次フレーム
			while(paymentManager.state == PaymentManager.State.Restoreing){ yield return null; }
			
			// Only success is handled here. Store failures arrive through the Error callback set
			// above.
			if( paymentManager.state == PaymentManager.State.Restored ){
				Indicator.Stop();
				// リストア成功
				if (bSilent) {
					FinishedAndMainstatus();
				} else {
					TwoButtonPopup TW = TwoButtonPopup.Create();
					TW.SetTexts("お知らせ","購入情報の復元を\n自動で行いました。\n所持アイテム（羽根など）の\n情報は正常です。");
					TW.SetButtonLeft( "ＯＫ" , delegate () {FinishedAndMainstatus();} );
				}
			}
		}

		// リストアでエラーが起こったら
		void Error()
		{
			Indicator.Stop();

            // The dialog shows the store's own message text from actionMessage.
            this.status = Status.RestoreError;
			string mess = paymentManager.actionMessage;
			
			if (bSilent) {
				GotoTop();
			} else {
				TwoButtonPopup TW = TwoButtonPopup.Create();
				TW.SetTexts("注意",mess);
				TW.SetButtonRight( "ＯＫ" , delegate () { GotoTop(); } );
			}
		}

		void GotoTop()
		{
			Indicator.Stop();

			// Silent runs and runs without bForce just finish, leaving the status as RestoreError
			// for the owner to read.
			if (bSilent) {
				Finished();
			} else
			if( !bForce ){
				Finished();
			}else{
				// トップ画面に再度遷移
	            ObnedorTools.FindObject<SceneBase>().SceneChange("Splash",FadeType.Now_Now);
			}
		}

		void Finished()
		{
			bFinish = true;
		}

		void FinishedAndMainstatus()
		{
			StartCoroutine( this.FinishOperation() );
		}

		private IEnumerator FinishOperation()
		{
			this.status = Status.RestoreSuccess;

			// In silent mode the status is re-checked after the call. If any of the NotConnect,
			// Http, SunServer or InvalidJSON bits are set, the status drops from RestoreSuccess to
			// NetworkError. The non-silent branch calls the forced variant and does not inspect
			// its result.
			if (bSilent) {
				APICallMainStatus api = gameObject.AddComponent<APICallMainStatus>();
				yield return StartCoroutine(api.Call());
				if ((api.RequestErrorType & MFRequestErrorType.NotConnect) == MFRequestErrorType.NotConnect ||
				    (api.RequestErrorType & MFRequestErrorType.Http) == MFRequestErrorType.Http ||
				    (api.RequestErrorType & MFRequestErrorType.SunServer) == MFRequestErrorType.SunServer ||
				    (api.RequestErrorType & MFRequestErrorType.InvalidJSON) == MFRequestErrorType.InvalidJSON) {
					this.status = Status.NetworkError;
				}
			} else {
				APICallForceMainStatus api = gameObject.AddComponent<APICallForceMainStatus>();
				yield return StartCoroutine(api.Call());
			}

			Finished();
		}

		public bool isFinish(){ return bFinish; }
		
		public void DestroyObject()
		{
			UnityEngine.Object.Destroy(this.gameObject);	// 自分自身を削除
		}
		
	}
}
