/*
 * Runs the options scene. Update mirrors the sound setting into two button objects every frame,
 * and Start calls it once first so the right button shows before fading in. The sound buttons flip
 * the setting: the visible ON button turns sound off, and the OFF button turns it on. The other
 * buttons open the auto-wing popup, change scene, show the handover code or restore purchases, and
 * OnDestroy writes the save data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Obnedor
{
    public class OptionManager : SceneBase
    {
        [SerializeField]
        private GameObject SoundON;
        
        [SerializeField]
        private GameObject SoundOFF;

        private DataManager dataManager;
        private PaymentManager paymentManager;
        
        protected override void OnAwake()
        {
            dataManager = DataManager.GetDataManager();
            paymentManager = GetComponent<PaymentManager>();
        }

        IEnumerator Start()
        {
            Update();

            yield return StartCoroutine(FadeIn());
        }
        
        void Update()
        {
            if (dataManager.systemSaveData.Sound == true)
            {
                SoundON.SetActive(true);
                SoundOFF.SetActive(false);
            }
            else
            {
                SoundON.SetActive(false);
                SoundOFF.SetActive(true);
            }
        }

        // サウンドONボタンおした
        public void OptSoundON()
        {
            dataManager.systemSaveData.setSound(false);
        }

        // サウンドOFFボタンおした
        public void OptSoundOFF()
        {
            dataManager.systemSaveData.setSound(true);
        }

        // オートウィング設定
        public void OptAutoWing()
        {
            ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/ChangeWingSettingPopup", commonManager.popupRoot);
        }

        // データの引き継ぎボタンを押した
        public void HandOverData()
        {
            SceneChange("Handover", FadeType.Now_Now);
        }

        // 引き継ぎコードの表示ボタンを押した
        public void HandOverID()
        {
			StartCoroutine(ShowHandOverIDInternal());
        }
		
		private IEnumerator ShowHandOverIDInternal()
		{
			Indicator.Show();
			
			// A forced main-status call comes first. The code is requested only when that call's
			// response type is Registed.
			APICallForceMainStatus api = gameObject.AddComponent<APICallForceMainStatus>();
			yield return StartCoroutine(api.Call());

			Indicator.Stop();

			// 引き継ぎ登録済み
			if(api.responseType == APICallForceMainStatus.ResponseType.Registed){

				MFRequest req = MFRequest.AttachRequest(gameObject);
				Indicator.Show();
				yield return StartCoroutine(req.StartRequest("handover_code"));
				Indicator.Stop();
				
				if(req.requestData.errorType == MFRequestErrorType.Non)
				{	
					// On success the handover lock is turned on and the saved code is replaced. A
					// failed request shows nothing here.
					ObnedorTools.CreateFromResourcePrefabInParent<HandOverIDPopup>("Prefabs/Popup/HandOverIDPopup", commonManager.popupRoot);
					
					Dictionary<string, object> dic = req.requestData.data.ToSimpleDictionary();
					// This throws if the response lacks handover_code or holds a value of another
					// type under it.
					string HandoverID = (string)dic["handover_code"];
					dataManager.systemSaveData.HandoverLockON();								// ハンドオーバーロック
					dataManager.systemSaveData.SetHandoverCode( HandoverID );					// ハンドオーバーコード保存
				}
			}
		}

        // プレゼントボタンを押した
        public void Present()
        {
            SceneChange("Present", FadeType.Now_Now);
        }

        // リストアボタンを押した
        public IEnumerator RestoreData()
        {
            Indicator.Show();
            
            // The error callback is set before the restore starts, so a failure shows Error's
            // popup with the manager's action message.
            paymentManager.Error = Error;
            paymentManager.Restore_StoreKit();

            // The first yield waits one frame before polling. The loop then waits as long as the
            // state is Restoreing.
            yield return null;
            while (paymentManager.state == PaymentManager.State.Restoreing)
            {
                yield return null;
            }
            Indicator.Stop();

            // Only the Restored state gets a notice here; any other end state shows nothing beyond
            // what the Error callback shows.
            if (paymentManager.state == PaymentManager.State.Restored)
            {
                TwoButtonPopup tbp = TwoButtonPopup.Create();
                tbp.SetTexts("お知らせ", "購入情報の復元を\n自動で行いました。\n所持アイテム（羽根など）の\n情報は正常です。");
                // Dummy does nothing, so pressing OK triggers no further action.
                tbp.SetButtonLeft("ＯＫ", Dummy);
            }
        }

        // リストアエラー
        private void Error()
        {
            string message = paymentManager.actionMessage;
            TwoButtonPopup tbp = TwoButtonPopup.Create();
            tbp.SetTexts("注意", message);
            tbp.SetButtonLeft("ＯＫ", Dummy);
        }

		/// <summary>
		/// ダミー
		/// </summary>
		public void Dummy()
		{
		}
       
        // Quickメニュー
        public void QuickMenu()
        {
            ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/QuickMenuPopup", commonManager.popupRoot);
        }

		// タイトル
		public void Return()
		{
			SceneChange("TopMenu", FadeType.Now_Now);
		}
       
        private void OnDestroy()
        {
            // オートセーブ
            dataManager.WriteSaveData();
        }
    }
}
