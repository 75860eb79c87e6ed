/*
 * Registers a handover code the user typed. DoHandover starts a coroutine that sends the code in a
 * handover_regist request, with server and resource-version errors excluded from automatic
 * handling so this code answers them itself. On success it clears the handover lock, loads the
 * returned user data into DataManager, and saves. It then returns to the title scene after the
 * user confirms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obnedor
{
    public class HandoverManager : SceneBase
    {
        [SerializeField]
        private UILabel keyString;

		protected override void OnAwake()
		{
		}

        IEnumerator Start()
        {
            yield return StartCoroutine(FadeIn());
        }

		private void Update()
		{
		}
		
		// 引き継ぎ
		public void DoHandover()
		{
			StartCoroutine(DoHandOverIntarnal());
		}
		
		public IEnumerator DoHandOverIntarnal()
		{
			string keyStringText = keyString.text;	// ユーザーが入力した文字
			
			MFRequest req = MFRequest.AttachRequest(gameObject);
			string param = string.Format("&handover_code={0}", keyStringText);
			// The two error types are combined as bit flags.
			req.ignoreAutoReactionErrorType = MFRequestErrorType.SunServer | MFRequestErrorType.ResourceVersion;
			yield return StartCoroutine(req.StartRequest("handover_regist", param));
			
			// 正常終了
			if((req.requestData.errorType == MFRequestErrorType.Non || req.requestData.errorType == MFRequestErrorType.ResourceVersion) && req.requestData.responseCode.isSuccess){
				DataManager dataManager = DataManager.GetDataManager();
				dataManager.systemSaveData.HandoverLockOFF();				// ハンドオーバーロック解除
				APIUserDataResult data = new APIUserDataResult(req.requestData.data.ToSimpleDictionary());
				// The save is written only after SetDataFromAPIResult's coroutine has finished.
				yield return StartCoroutine(DataManager.GetDataManager().SetDataFromAPIResult(data));
				DataManager.GetDataManager().WriteSaveData();
				TwoButtonPopup popup = TwoButtonPopup.Create ();
				popup.SetButtonLeft ("ＯＫ", () => {
					SceneChange("Title", FadeType.Now_Now);
				});
				popup.SetTexts("お知らせ","データの引き継ぎが\n完了しました。");
			}
			// A code the server refuses comes back as a reply with a failure code and no error bit.
			else if(req.requestData.errorType == MFRequestErrorType.SunServer || req.requestData.errorType == MFRequestErrorType.Non || req.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				TwoButtonPopup popup = TwoButtonPopup.Create ();
				popup.SetButtonLeft ("ＯＫ", () => {
				});
				// One specific response code gets a message asking the user to check the code. Any
				// other code has its value appended to a generic error message.
				if(req.requestData.responseCode == "4141")
				{
					popup.SetTexts("エラー","引き継ぎコードが間違っています。\nもう一度ご確認をお願いします。");
				}
				else
				{
					popup.SetTexts("エラー","想定外のエラーが\n発生しています。\n"  + req.requestData.responseCode.code);
				}
			}
		}
		
		// キャンセル
		public void CancelHandover()
		{
	        SceneChange("Title", FadeType.Now_Now);
		}
	}
}
