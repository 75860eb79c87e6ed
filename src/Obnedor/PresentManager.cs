/*
 * Shows up to Icons.Length present campaigns from the server and lets the player enter a present
 * code for one of them. Start fetches the campaign list and downloads each enabled campaign's
 * image into the next free icon slot. It also stores that campaign's campaign_id in campaignType
 * at the same index. A button sets PresentIDX (1-based) and opens a PresentPopup, which is given
 * this GameObject and the coroutine name SendPresentKey. SendPresentKey reads PresentIDX again to
 * pick the campaign id, so the index must stay unchanged between tap and code entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Obnedor.MiniJSON;
using System.IO;
using Obnedor;

namespace Obnedor {
	public class PresentManager : SceneBase {
		// アタッチしたGameObject
		[SerializeField] private GameObject MoveRoot;
		[SerializeField] private UITexture[] Icons;
		[SerializeField] private InformationUpdater InfoUpdate;
		
		private Dictionary<string, object> PresentInfo;
		private string[] campaignType;

		//一覧比較用
		private int PresentIDX = -1;

		/// <summary>
		/// Becomes true at the end of Start, and also when the list request fails with a
		/// non-ResourceVersion error. Every button handler returns early while it is false.
		/// </summary>
		private bool bButtonOK = false;		
		private DataManager dataManager;
		
		
		protected override void OnAwake() {
			// Places the panel at x = 720 in local space before Start runs EtcFunctions.ObjectIn
			// on it.
			MoveRoot.transform.localPosition = new Vector3(720, 0, 0);
			// One campaign id per icon slot, filled in Start at the same index as that slot's
			// texture.
			campaignType = new string[Icons.Length];
			dataManager = DataManager.GetDataManager();
		}
		
		private IEnumerator Start() {
			//２５００が返ってきた場合、リトライ数０以下となったらエラーになるが
			//IF文で餌き止めているのでエラーは起こらない
			int retrycount = 0;

			//持ってるｱｲﾃﾑ数
			StartCoroutine(InfoUpdate.UpdateIndicator());
			
			yield return StartCoroutine(base.FadeIn());
			
			NetworkPopup.ShowForceServerAccess();
			yield return StartCoroutine(EtcFunctions.ObjectIn(MoveRoot));
			
			// The busy indicator stays up through the list request and all image downloads; each
			// exit path below calls Indicator.Stop.
			Indicator.Show(30f);
			MFRequest request = MFRequest.AttachRequest(gameObject);

			yield return StartCoroutine(
				request.StartRequest(
					"present_campaignlist",
					string.Empty,
					MFRequest.ConnectionMode.Normal
				)
			);
			
			// A ResourceVersion error is let through and treated like success, so the response
			// data is still parsed. Any other error stops loading before the icons are touched.
			if(request.requestData.errorType != MFRequestErrorType.Non)
			{
				//リソース容量不足
				if(request.requestData.errorType == MFRequestErrorType.ResourceVersion)
				{
				}else{
					Indicator.Stop();
					bButtonOK = true;
					yield break;
				}
			}

			// Each value of this dictionary is one campaign record read for its enable_flg,
			// campaign_image and campaign_id entries.
			PresentInfo = ObnedorTools.ToSimpleDictionary(request.requestData.data);
			int iW00 = 0;

			//テクスチャを一旦がむしにする
			for(iW00=0;iW00<Icons.Length;iW00++)
			{
				// Hides the parent of every icon so that only slots which receive an image become
				// visible again.
				Icons[iW00].transform.parent.gameObject.SetActive(false);
			}
			
			iW00=0;
			// iW00 counts filled slots, not records, because disabled campaigns are skipped
			// without using a slot. For example, with records enabled, disabled, enabled, the
			// second enabled one lands in Icons[1].
			foreach (var present in PresentInfo.Values) {
				Dictionary<string, object> info = ObnedorTools.ToSimpleDictionary(present);

				//有効でない場合を飛ばす
				if(info["enable_flg"].ToString() == "0")
				{
					continue;
				}

				//使わないと思うが念のため
				if(iW00 >= Icons.Length){
					// Enabled campaigns beyond the number of icon slots are dropped.
					break;
				}
				
				DeviceConsole.Log("get File URL " + DataManager.URL_PresentImage + info["campaign_image"].ToString());

				// Up to three download attempts per image. retrycount ends as -1 on success and 0
				// when all three fail, which the check below tells apart.
				retrycount = 3;
				while(retrycount > 0)
				{
					//通信の安定しない端末でエラーが返ってくる場合があるのでリトライを試みる
					WWW www = new WWW(DataManager.URL_PresentImage + info["campaign_image"].ToString());
					yield return www;

					if (string.IsNullOrEmpty (www.error)) {
						Icons [iW00].mainTexture = www.texture;
						Icons [iW00].material = new Material (Icons [iW00].shader);
						Icons [iW00].color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
						Icons [iW00].transform.parent.gameObject.SetActive (true);
						campaignType[iW00] = info["campaign_id"].ToString();
						retrycount = -1;	
					}else{
						retrycount--;
					}
				}

				// After three failed downloads the only choice is OK, which changes scene to
				// Splash. bButtonOK stays false, so the present buttons never respond on this
				// visit.
				if(retrycount == 0)
				{
					Indicator.Stop();
					TwoButtonPopup TW = TwoButtonPopup.Create();
					TW.SetTexts("注意", "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください");
					TW.SetButtonRight("ＯＫ", ()=>{SceneChange("Splash",FadeType.Now_Now);return;});	
					yield break;
				}

				iW00++;
			}
			
			Indicator.Stop();
			bButtonOK = true;	
		}
			
		// 毎フレーム呼び出し
		void Update() {
		}
		
		/// <summary>
		/// Button N sets PresentIDX to N; OnPresent and SendPresentKey subtract one to index Icons
		/// and campaignType.
		/// </summary>
		public void Present1(){
			PresentIDX = 1;
			OnPresent();
		}
		public void Present2(){
			PresentIDX = 2;
			OnPresent();
		}
		public void Present3(){
			PresentIDX = 3;
			OnPresent();
		}
		public void Present4(){
			PresentIDX = 4;
			OnPresent();
		}
		
		public void OnPresent(){
			// Ignores taps until Start has finished and while dataManager.canDoAfterTouch reports
			// false.
			if(!bButtonOK){
				return;
			}
			if(!dataManager.canDoAfterTouch()){
				return;	
			}
			
			int iW00 = PresentIDX - 1;

			// プレゼントコードの入力
			GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/PresentPopup", commonManager.popupRoot);	
			PresentPopup PPP = go.GetComponent<PresentPopup>();
			// The popup shows the same texture as the tapped icon slot.
			PPP.SetTexture(Icons[iW00].mainTexture);
			PPP.SetPresentBack(this.gameObject,"SendPresentKey");
		}
			
		//プレゼントコード処理
		public IEnumerator SendPresentKey(string key){
			DeviceConsole.Log("get key = "+key);
			var message = string.Empty;
			var title = "お知らせ";
			
			// Same zero-based slot as in OnPresent, because PresentIDX still holds the last tapped
			// button.
			int IIdx =  PresentIDX-1;
			
			Indicator.Show(30f);

			var json = new Dictionary<string, object>();
			json.Add("campaign", campaignType[IIdx]);
			json.Add("code", key);
			// The code is sent as a JSON object. For example, campaign "A1" and code "XYZ" give
			// &presentcode={"campaign":"A1","code":"XYZ"}.
			var param = string.Format("&presentcode={0}", Json.Serialize(json));
			var request = MFRequest.AttachRequest(this.gameObject);
			
			yield return StartCoroutine(
				request.StartRequest(
					"present_registcode",
					param,
					MFRequest.ConnectionMode.Normal
				)
			);
			
			//成功ｺｰﾄﾞ
			if(request.requestData.errorType == MFRequestErrorType.Non || request.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				// Only responseCode 2000 counts as a redeemed code, and 4161 to 4164 each pick
				// their own message. Any other code, or a request error other than
				// ResourceVersion, leaves message empty, so no popup appears.
				if( request.requestData.responseCode == "2000"){
					message = "プレゼントコードの入力\nありがとうございました！\n\nプレゼントアイテムを追加\nしましたのでご利用下さい。";
					title = "プレゼントコード受付完了";
					
					//所持数更新
					APICallForceMainStatus api = gameObject.AddComponent<APICallForceMainStatus>();
					// After a successful redemption, refreshes the player's status and polls each
					// frame until APICallForceMainStatus reports Registed before the result popup
					// is built.
					yield return StartCoroutine(api.Call());
					while (api.responseType != APICallForceMainStatus.ResponseType.Registed) yield return null;
								
				}else if( request.requestData.responseCode == "4161"){	
					message = "プレゼントコードが\n間違っているようです。\nよく確認してみましょう。";
				}else if( request.requestData.responseCode == "4162"){	
					message = "このキャンペーンは無効です。";
				}else if( request.requestData.responseCode == "4163"){
					message = "キャンペーンの期限が\n切れています。";
				}else if( request.requestData.responseCode == "4164"){	
					message = "このプレゼントは\n受け取り済みです。";
				}
			}

			// Refreshes the item count display whatever the outcome of the request.
			StartCoroutine(InfoUpdate.UpdateIndicator());
			Indicator.Stop();

			if(message.Length > 0)
			{
				TwoButtonPopup pop = TwoButtonPopup.Create();
				pop.SetTexts(title, message);
				pop.SetButtonLeft("ＯＫ",()=>{return;});
			}
		}
		
		
		/// <summary>
		/// PresentHistory, Back and Return share the same two guards, slide the panel out with
		/// ObjectOut and only then change scene; Back and Return both go to TopMenu.
		/// </summary>
		public IEnumerator PresentHistory() {
			if(!bButtonOK){
				yield break;
			}
			if(!dataManager.canDoAfterTouch()){
				yield break;	
			}

			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
            SceneChange("PresentHistory", FadeType.Now_Now);
		}
		
		public IEnumerator Back() {
			if(!bButtonOK){
				yield break;
			}
			if(!dataManager.canDoAfterTouch()){
				yield break;	
			}

			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
            SceneChange("TopMenu", FadeType.Now_Now);
		}
		// 戻るボタン
		public void ReturnA() {
            // Return is an iterator, so its body runs only when started as a coroutine like this.
            StartCoroutine(Return());
		}
		public IEnumerator Return() {
			if(!bButtonOK){
				yield break;
			}
			if(!dataManager.canDoAfterTouch()){
				yield break;	
			}

			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
            SceneChange("TopMenu", FadeType.Now_Now);
		}
		// オプション表示
		public void Option(){
			if(!bButtonOK){
				return;
			}
			if(!dataManager.canDoAfterTouch()){
				return;	
			}

			OptionPopup.Create(MoveRoot);
		}
	}
}
