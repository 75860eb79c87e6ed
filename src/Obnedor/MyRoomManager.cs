/*
 * Runs the my-room scene. OnAwake hides the shop button when the limiter data marks wings as free.
 * Start fires the main-status API call, fades in, and then shows the daily wing gain popup. Update
 * refreshes the wing, stock wing and crystal counts every frame and swaps the notice objects to
 * match the auto-use setting. The remaining buttons open popups or change scene, and OnDestroy
 * writes the save data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Obnedor
{
    public class MyRoomManager : SceneBase
    {
		[SerializeField]
		private UILabel wingNum;
		
		[SerializeField]
		private UILabel stockWingNum;

		[SerializeField]
		private UILabel crystalNum;

		[SerializeField]
		private GameObject noticeON;

		[SerializeField]
		private GameObject noticeOFF;

        [SerializeField]
        private GameObject ShopButton;

        private DataManager dataManager;
       
        protected override void OnAwake()
        {
            dataManager = DataManager.GetDataManager();

            if (dataManager.limiterItems.FreeWing == true)
            {
                ShopButton.SetActive(false);
            }
        }

        IEnumerator Start()
        {
			// 強制メインステータス登録
			APICallMainStatus api = gameObject.AddComponent<APICallMainStatus>();
			// This call is not yielded, so the fade runs while the request is still in progress.
			StartCoroutine(api.Call());

			yield return StartCoroutine(FadeIn());
            NetworkPopup.ShowGainDailyWing();
        }

		void Update()
        {
			// 羽根情報
			wingNum.text = dataManager.limiterItems.WingNum.ToString();
			stockWingNum.text = dataManager.limiterItems.StockWingNum.ToString();
			
			// 高原の水晶
			crystalNum.text = dataManager.limiterItems.CrystalNum.ToString();

			// 自動使用の表示
			if(dataManager.systemSaveData.AutoUseWing == true)
			{
				// With auto-use on, noticeOFF is the object shown; with it off, noticeON is shown.
				noticeOFF.SetActive(true);
				noticeON.SetActive(false);
			}else{
				noticeOFF.SetActive(false);
				noticeON.SetActive(true);
			}
        }

        // 羽根の自動使用
        public void ChangeWingSetting()
        {
            ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/ChangeWingSettingPopup", commonManager.popupRoot);
        }
        
        // ショップ
        public void Shop()
        {
            SceneChange("Shop", FadeType.Now_Now);
        }
        
        // 高原の水晶
        public void CrystalRoom()
        {
            SceneChange("CrystalRoom", FadeType.Now_Now);
        }

        // ユーザーガイド
        public void Guide1()
        {
            ObnedorTools.CreateFromResourcePrefabInParent<UserGuidePopup>("Prefabs/Popup/UserGuidePopup", commonManager.popupRoot).StartURL(DataManager.URL_UserGuideTop);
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

        /// <summary>
        /// This runs whenever the scene object is destroyed, which includes each scene change
        /// started here.
        /// </summary>
        private void OnDestroy()
        {
            // オートセーブ
            dataManager.WriteSaveData();   
        }
    }
}
