/*
 * Options menu popup whose buttons open sub-popups, web pages and a purchase-restore flow, or
 * change scene, and which plays a closing animation before it removes itself. Create instantiates
 * the prefab under the given root, copies that root's layer onto it and raises the static
 * _isShowOption flag. OptionBack starts EndMove, which tells every OptionButtonRotation to animate
 * out, polls them once per frame and destroys the popup when all have finished. Both the end of
 * EndMove and OnDestroy clear the flag, so it drops even when the object is destroyed some other
 * way.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Obnedor
{
	/// <summary>
	/// Options menu. While one is open, isShowOption reports true; the flag is cleared when
	/// the closing animation finishes or the object is destroyed.
	/// </summary>
	public class OptionPopup : MonoBehaviour {

		[SerializeField]
		private OptionButtonRotation[] Buttons;

		private BoxCollider boxCollider;
		private CommonManager commonManager;

		private bool bEndMove;

		/// <summary>
		/// Static, so other code can ask whether an options menu is open without holding a
		/// reference to the popup.
		/// </summary>
		private static bool _isShowOption = false;
		public static bool isShowOption(){return _isShowOption;}

		public static void Create(GameObject root)
		{
			var go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/OptionPopup", root);
			NGUITools.SetLayer( go, root.layer );
			_isShowOption = true;
		}

		// Use this for initialization
		void Start () {
			commonManager = CommonManager.GetInstance();
			boxCollider = this.gameObject.GetComponent<BoxCollider>();
			bEndMove = false;
		}
		
		// Update is called once per frame
		void Update () {
		}

		void OnDestroy ()
		{
			_isShowOption = false;
		}

		// とじる
		public void OptionBack ()
		{
			// Once the close has started, further presses return here, so EndMove runs once and
			// each button's EndMove is called once.
			if(bEndMove){return;}
			bEndMove = true;
			StartCoroutine( this.EndMove() );
		}

		IEnumerator EndMove()
		{
			// ボタンの移動を待つ
			int MoveCount = 0;
			// MoveCount is rebuilt from zero every frame, so the loop ends only in a frame where
			// all buttons report finished at once. For example, with 3 buttons it keeps yielding
			// until the count reaches 3. With an empty Buttons array the loop never runs and the
			// popup is destroyed at once.
			foreach( OptionButtonRotation go in Buttons ){ go.EndMove(); }
			while(MoveCount < Buttons.Length){
				yield return null;
				MoveCount = 0;
				foreach( OptionButtonRotation go in Buttons ){
					if(go.isEndMoveFinished()){MoveCount++;}
				}
			}
			UnityEngine.Object.Destroy(this.gameObject);	// 自分自身を削除
			_isShowOption = false;
		}

		// 以下、ボタンを押したときの処理


		public void Config ()
		{
			ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/ConfigPopup", commonManager.popupRoot); // 基本設定
		}

		public void Wing ()
		{
			ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/ChangeWingSettingPopup", commonManager.popupRoot); // 有償の羽根優先度
		}

		public void UserGuide ()
		{
			if(CommonManager.TryConnect()){
				Application.OpenURL( DataManager.URL_UserGuideTop );
			}
		}

		public IEnumerator Email ()
		{
			if(!CommonManager.TryConnect()){ yield break; }

			MFRequest req = MFRequest.AttachRequest( this.gameObject );
			Indicator.Show(30);
			// The indicator covers only this request, so it is stopped whatever the request's
			// result.
			yield return StartCoroutine( req.StartRequest("user_inquirycode",String.Empty,MFRequest.ConnectionMode.Normal) );
			Indicator.Stop();

			// ResourceVersion is accepted the same as no error. In both cases the inquiry code is
			// read from the "inquirycode" key of the response and appended to the support page's
			// query string. Any other error type ends the coroutine without opening a page.
			if(req.requestData.errorType == MFRequestErrorType.Non ||
			   req.requestData.errorType == MFRequestErrorType.ResourceVersion){
				// 問い合わせＮＯ担当者へ通知
				Dictionary<string,object> dic = req.requestData.data.ToSimpleDictionary();
				Application.OpenURL("http://support.example/info/support/ozTrouble.php?support_usercode="+(string)dic["inquirycode"]);
			}else{
				yield break;
			}
		}

		public void GoHomepage ()
		{
			if(CommonManager.TryConnect()){
				Application.OpenURL( DataManager.URL_HomePageTop );
			}
		}

		public IEnumerator RestoreData ()
		{
			// The arguments give bDispAtExist false, bForce true and bSilent false, so the restore
			// popup asks before restoring and reports when there is nothing to restore. The
			// restore popup never destroys itself, so this coroutine waits for isFinish and then
			// destroys it.
			RestorePopup RP = RestorePopup.Create( this.gameObject , false ,true ,false);
			while(!RP.isFinish()){ yield return null; }
			RP.DestroyObject();
		}
		
		public void Title ()
		{
			SceneBase SC = ObnedorTools.FindObject<SceneBase>();
			SC.SceneChange("Title",FadeType.Now_Now);
		}

		public void ReDL ()
		{
			TwoButtonPopup twoPopup = TwoButtonPopup.Create();
			twoPopup.SetTexts("データの復元", "全てのゲームデータを\n再ダウンロードします。\nよろしいですか？\n\n＊再ダウンロードには\n時間がかかります。\n必要のないときには\nダウンロードしないでください。");
			// Only the "はい" button has an action. It checks the connection again when it is
			// pressed, and stays on this screen if the check fails. "キャンセル" just closes the
			// dialog.
			twoPopup.SetButtonLeft("はい",delegate(){
				if(CommonManager.TryConnect()){
					SceneBase SC = ObnedorTools.FindObject<SceneBase>();
SC.SceneChange("DataReDL", FadeType.Now_Now);
				}
			});
			twoPopup.SetButtonRight("キャンセル");
		}

		public void GoOtherTerms ()
		{
			if(CommonManager.TryConnect()){
				Application.OpenURL( DataManager.URL_UserGuideOtherTerms );			
			}
		}

	}
}
