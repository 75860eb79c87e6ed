/*
 * Drives the top menu scene. Start runs a fixed sequence: it fetches status, refreshes the
 * indicator, picks the load button, fades in, waits on the restore popup, brings MoveRoot in,
 * shows notice popups and counts added episodes. Only then does it set bButtonOK. Most menu
 * handlers return early until bButtonOK is true and dataManager.canDoAfterTouch() allows it, and
 * the scene-changing ones move MoveRoot out first. The invite and report coroutines send MFRequest
 * calls, turn response codes into popup texts and store rank data in systemSaveData. Start and
 * Present later read that data for the present button. getAddEpTotalCount and OnTextLoadFailure
 * share textLoadFailurePopup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Obnedor;

namespace Obnedor
{
    public class TopMenuManager : SceneBase {
        /// <summary>
        /// Menu root. Start passes it to EtcFunctions.ObjectIn, the scene-changing handlers pass it
        /// to ObjectOut before leaving, and Option passes it to OptionPopup.Create.
        /// </summary>
        [SerializeField]
        GameObject MoveRoot;

        /// <summary>
        /// After Start, exactly one of LoadButton and LoadOFFButton is active; the OFF variant is
        /// used when none of save slots 0 to 4 is open.
        /// </summary>
        [SerializeField]
        GameObject LoadButton;
        [SerializeField]
        GameObject LoadOFFButton;
        /// <summary>
        /// Hidden in OnAwake. Start shows it only for a KusanoneRank above 0, and the tween's
        /// enabled flag follows isPresentBoxAnimation until Present turns it off.
        /// </summary>
        [SerializeField]
        TweenAlpha PresentButton;
        /// <summary>
        /// Its UpdateIndicator coroutine is awaited in Start but only started, not awaited, after a
        /// successful invite.
        /// </summary>
        [SerializeField]
        InformationUpdater infoUpdate;

        /// <summary>
        /// Active only when every scenario is read and the added-episode drop has not yet been
        /// pushed.
        /// </summary>
        [SerializeField]
        private GameObject Drop;

        /// <summary>
        /// Assigned at the top of Start. The guarded handlers test bButtonOK first, so they never
        /// reach this field before Start has finished.
        /// </summary>
        DataManager dataManager;
        /// <summary>
        /// Set true only as the last step of Start and never reset. The added-episode popup is not
        /// awaited, so buttons become usable while that popup may still be open.
        /// </summary>
        private bool bButtonOK;

        /// <summary>
        /// Built up by getAddEpTotalCount from its default of 0, then compared in Start with the
        /// count saved when the last added-episode popup was confirmed.
        /// </summary>
        private int iNowAddEpCount;

        /// <summary>
        /// Lets OnTextLoadFailure create the corruption popup only once. getAddEpTotalCount sets it
        /// temporarily so failures during counting open no popup.
        /// </summary>
        bool textLoadFailurePopup;
        /// <summary>
        /// オーバーライド用のAwake
        /// </summary>
        protected override void OnAwake()
        {
            // Places the menu root at local x = 720 before Start runs EtcFunctions.ObjectIn on it.
            MoveRoot.transform.localPosition = new Vector3(720f, 0, 0);
			// Stays hidden until Start has read KusanoneRank from the save data.
			PresentButton.gameObject.SetActive (false);
        }

        /// <summary>
        /// Start
        /// </summary>
        IEnumerator Start(){

            dataManager = commonManager.GetOptionManager<DataManager>();

            // Drop depends on two flags together. For example, with all scenarios read but the
            // drop already pushed, it stays hidden, as it does whenever reading is incomplete.
            if (dataManager.isCompleteAllScenarioRead())
            {

                if (!dataManager.systemSaveData.GetAddEPDropPushedStatus())
                {
                    Drop.SetActive(true);
                }
                else
                {
                    Drop.SetActive(false);
                }
            }
            else
            {
                Drop.SetActive(false);
            }

            // カバー絵情報更新(まずはこれを処理することから）
            APICallMainStatus api = base.gameObject.AddComponent<APICallMainStatus>();
            // The status call is added as a new component on this GameObject and awaited before
            // the indicator refresh and every later step of Start.
            yield return StartCoroutine(api.Call());

            //インジケーターを更新させる（読んだデータを更新）
            yield return StartCoroutine(infoUpdate.UpdateIndicator());

            //LoadFlag用		
            if (!dataManager.limiterItems.isOpenSaveSlot(0) &&
                !dataManager.limiterItems.isOpenSaveSlot(1) &&
                !dataManager.limiterItems.isOpenSaveSlot(2) &&
                !dataManager.limiterItems.isOpenSaveSlot(3) &&
                !dataManager.limiterItems.isOpenSaveSlot(4))
            {
                // No slot from 0 to 4 is open, so the inactive load button replaces the live one.
                LoadButton.SetActive(false);
                LoadOFFButton.SetActive(true);
            }
            else
            {
                LoadButton.SetActive(true);
                LoadOFFButton.SetActive(false);
            }
            // Order matters here: the fade-in comes first, then RestoreData blocks until the
            // restore popup reports finished, and only then is MoveRoot brought in.
            yield return StartCoroutine(FadeIn());
            yield return StartCoroutine(RestoreData());

            yield return StartCoroutine(EtcFunctions.ObjectIn(MoveRoot));

            // ShowForceServerAccess is called only when ShowGainDailyWing returns false.
            if (!NetworkPopup.ShowGainDailyWing()) {
                NetworkPopup.ShowForceServerAccess();
            }

			//プレミアムピクチャ
			var Rank = dataManager.systemSaveData.KusanoneRank;
			// Any rank above 0 shows the present button. Its tween stays disabled unless
			// isPresentBoxAnimation is set, as InviteBody and KusanoneReportBody do after a rank
			// increase.
			if (Rank > 0) {
				PresentButton.gameObject.SetActive (true);
				PresentButton.enabled = false;
				if (dataManager.systemSaveData.isPresentBoxAnimation) {
					PresentButton.enabled = true;
				}

				// The notice appears once for each time isShowPresentPopup is raised. The flag is
				// cleared and saved as soon as the popup is built, not when OK is pressed; the OK
				// callback records the opened status separately.
				if (dataManager.systemSaveData.isShowPresentPopup) {
					var TW2 = TwoButtonPopup.CreateLeft ();
					TW2.SetButtonLeft ("ＯＫ", () => {
						dataManager.systemSaveData.SetPresentPopupOpenedStatus ();
					});
					TW2.SetTexts ("[FFA100]★[-] プレミアムピクチャーのお知らせ [FFA100]★[-]", "招待＆クチコミのプレゼント、プレミアムピクチャーは、もうダウンロードしていただけましたか？\n\nまだの方は画面上のプレゼントボタンからどうぞ！");
					TW2.SetMessColor(50, 20, 0);
					TW2.SetPivot (UIWidget.Pivot.Left);
					dataManager.systemSaveData.isShowPresentPopup = false;
					dataManager.WriteSaveData ();
				}
			}
			else{
				PresentButton.gameObject.SetActive (false);
			}

            // (フラグ無し＆全シナリオ読んだ) → 追加エピソード開放通知ポップアップ
            if (dataManager.isCompleteAllScenarioRead() && !dataManager.systemSaveData.GetAddEPPopupPushedStatus())
            {
                // Set by the OK callback. The loop below yields one frame at a time, so Start does
                // not continue until this popup is confirmed.
                bool finish = false;
                var popup = EpisodeOpenPopup.Create();
                popup.SetButtonLeft("ＯＫ", () =>
                {
                    // ポップアップ既読フラグ
                    dataManager.systemSaveData.SetAddEPPopupPushedStatus();
                    finish = true;
                });
                while (!finish)
                {
                    yield return null;
                }
            }


            //追加エピソードポップアップ判定用の値取得
            yield return StartCoroutine(getAddEpTotalCount());

            // 追加エピソードが増えてる通知
            if (iNowAddEpCount > dataManager.systemSaveData.GetAddEPPopupCount())
            {
                // Shown when the counted total exceeds the saved count. For example, a count of 5
                // against a saved 3 shows it, and OK saves 5, so it stays hidden until the total
                // grows past 5. Start does not wait for it.
                var TW = TwoButtonPopup.CreateLeft();
                TW.SetTexts("[FFA100]★[-] 追加エピソードが追加されました [FFA100]★[-]", "[321400]新しいエピソードが追加されました！\n\n[FF0080]チャプターボタン[-]から[FF0080]フローチャート[-]へ入り、エピソードの追加された場所をチェック！\n\n＊追加エピソードを読むには、\n[0000FF]・本編クリア\n・追加エピソードの解放[-](クリスタル)\n[0000FF]・金の羽根[-]\nが必要です。", true);
                TW.SetTitleSizeWidth(420);
                TW.SetMessSizeWidth(360);
                TW.SetMessSizeHeight(240);

                TW.SetButtonLeft("ＯＫ", () =>
                {
                    dataManager.systemSaveData.SetAddEPPopupCount(iNowAddEpCount);
                });
            }
            // Reached only after every awaited step above has completed; from here on the guarded
            // handlers respond.
            bButtonOK = true;
        }

        /// <summary>
        /// フレーム更新
        /// </summary>
        void Update(){

        }

        /// <summary>
        /// Creates the restore popup on this GameObject, polls isFinish once per frame until it
        /// reports done, then destroys the popup.
        /// </summary>
        IEnumerator RestoreData(){
            var RP = RestorePopup.Create(base.gameObject);
            while (!RP.isFinish()) {
                yield return null;
            }
            RP.DestroyObject();
        }

        //クチコミ押した	

        public IEnumerator InviteAndAction()
        {
            if (!bButtonOK)yield break;
            if (!dataManager.canDoAfterTouch())yield break;
            // Builds the combined invitation and action popup under the popup root. InvitePopup is
            // its explanation callback and this GameObject is its callback object.
            GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/InvitationAndActionPopup", commonManager.popupRoot);

            InvitationAndActionPopup pop = obj.GetComponent<InvitationAndActionPopup>();
            pop.SetInvitationExplainCallback(InvitePopup);
			pop.SetCallbackObject (this.gameObject);
        }

        public IEnumerator Invite()
        {
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;

            // The explanation popup's callback is InvitePopup, which opens the code entry popup.
            GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/InvitationExplainPopup", commonManager.popupRoot);
            InvitationExplainPopup invitationPop = obj.GetComponent<InvitationExplainPopup>();
            invitationPop.SetCallBack(InvitePopup);
        }

        /// <summary>
        /// Unlike the menu handlers, this has no bButtonOK or canDoAfterTouch check; it serves as
        /// the callback of both invitation popups above and hands this GameObject to the entry
        /// popup.
        /// </summary>
        public void InvitePopup()
        {
            GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/InvitationPopup",commonManager.popupRoot);
            InvitationPopup pop = obj.GetComponent<InvitationPopup>();
            pop.setInvitationBody(this.gameObject);
        }

        //招待処理
        public IEnumerator InviteBody(string keyStringText)
        {
            // title and err_mes feed the closing popup. Every path except a request failure or a
            // failed status refresh reaches that popup.
            string err_mes = string.Empty;
            string title = "お知らせ";
            // An empty code or an already set InviteeFlag skips the request and shows a local
            // message instead.
            if (string.IsNullOrEmpty(keyStringText)){
                err_mes = "招待コードを入れてください。";
            }
            else if (dataManager.systemSaveData.InviteeFlag){
                err_mes = "すでに招待済みです。";
            }
            else{
                // Every later path, including the early exits, calls Indicator.Stop after this
                // Show.
                Indicator.Show(30);
                var request = MFRequest.AttachRequest(gameObject);
                string param = string.Format("&invite_code={0}", keyStringText);
                yield return StartCoroutine(request.StartRequest("main_invite",param));
                // A ResourceVersion error is handled like no error, so the response code is still
                // examined.
                if (request.requestData.errorType == MFRequestErrorType.Non ||
                    request.requestData.errorType == MFRequestErrorType.ResourceVersion){
                    // 2000 is the only code given the thanks text and new title. For 4121 the
                    // server's errorMessage wins when present, the other listed codes use fixed
                    // texts, and any unlisted code shows errorMessage as it is.
                    if (request.requestData.responseCode == "2000"){
                        err_mes = "招待コードの入力\nありがとうございました！\n\nプレゼントアイテムを追加\nしましたのでご利用下さい。";
                        title = "招待コード受付完了";
                    }
                    else if (request.requestData.responseCode == "4121"){
                        err_mes = "すでに招待済みです。";
                        if (!string.IsNullOrEmpty(request.requestData.errorMessage)){
                            err_mes = request.requestData.errorMessage;
                        }
                    }
                    else if (request.requestData.responseCode == "4122"){
                        err_mes = "招待コードが間違っています。\nもう一度ご確認をお願いします。";
                    }
                    else if (request.requestData.responseCode == "4123"){
                        err_mes = "招待コードの登録に\n失敗しました。";
                    }
                    else if (request.requestData.responseCode == "4124"){
                        err_mes = "この招待コードは\n使用できません。";
                    }
                    else
                    {
                        err_mes = request.requestData.errorMessage;
                    }
                }
                else{
                    // A request error ends the coroutine with the indicator stopped and no popup
                    // at all.
                    Indicator.Stop();
                    yield break;
                }

                // Runs for every examined response code, rejected invites included, with the rank
                // captured just before the call so a change can be detected.
                APICallForceMainStatus ForceApi = base.gameObject.AddComponent<APICallForceMainStatus>();
				int OldRank = dataManager.systemSaveData.KusanoneRank;
                yield return StartCoroutine(ForceApi.Call());
                // Any result other than Registed ends silently, without the result popup.
                if (ForceApi.responseType != APICallForceMainStatus.ResponseType.Registed){
                    Indicator.Stop();
                    yield break;
                }
                StartCoroutine(infoUpdate.UpdateIndicator());
                Indicator.Stop();
				// A rank increase, for example from 0 to 1, raises both present flags and saves
				// them. Start reads those flags to animate the present button and show the notice.
				if (OldRank < dataManager.systemSaveData.KusanoneRank) {
					dataManager.systemSaveData.isPresentBoxAnimation = true;
					dataManager.systemSaveData.isShowPresentPopup = true;
					dataManager.WriteSaveData ();
				}
            }
            var pop=TwoButtonPopup.Create();
            pop.SetTexts(title, err_mes);
            pop.SetButtonLeft("ＯＫ", () =>{
            });
        }



        // ＊＊＊くさねレポート＊＊＊

        public IEnumerator KusanoneReportBody(ArrayList arr)
        {
            // arr must hold the count at index 0 and the comment at index 1. A non-string entry
            // becomes null, which String.Format writes as an empty value, and a null comment is
            // escaped as an empty string.
            var count = arr[0] as string;
            var report = arr[1] as string;
            string title = string.Empty;
            string message = string.Empty;
            Indicator.Show(30);
            var request = MFRequest.AttachRequest(gameObject);
            // Only the comment is URI-escaped. For example, "a&b" is sent as "a%26b", so it cannot
            // split the parameter list; count is inserted as given.
            string param = string.Format("&count={0}&comment={1}",count,System.Uri.EscapeDataString(report ?? string.Empty));
            if (dataManager.systemSaveData.isDebugKusanoneLimitOff) {
                param += string.Format("&debug_nolimit_today=1");
            }
            yield return StartCoroutine(request.StartRequest("kusanone_regist",param));
            bool is_rankup = false;
            int rankup_count = 0;
            if (request.requestData.errorType == MFRequestErrorType.Non ||
                request.requestData.errorType == MFRequestErrorType.ResourceVersion){
                // On 2000 the response must contain every key read below. The returned values
                // replace the saved rank data, and is_rankup is true only when its text is exactly
                // 1.
                if (request.requestData.responseCode == "2000"){
                    var dic = request.requestData.data.ToSimpleDictionary();
                    is_rankup = (dic["is_rankup"].ToString() == "1") ? true : false;
                    rankup_count = dic["rankup_count"].ToInt();
                    dataManager.systemSaveData.KusanoneRank = dic["kusanone_rank"].ToInt();
                    dataManager.systemSaveData.KusanoneRankName = dic["kusanone_rankname"].ToString();
                    dataManager.systemSaveData.KusanoneCount = dic["kusanone_count"].ToInt();
                    dataManager.systemSaveData.KusanoneRankDataList = dic["rank_list"] as Dictionary<string,object>;
                    // The rank-up result is ORed in, so a present flag still pending from an
                    // earlier rank-up is never cleared here.
                    dataManager.systemSaveData.isPresentBoxAnimation |= is_rankup;
                    dataManager.systemSaveData.isShowPresentPopup |= is_rankup;
                    dataManager.systemSaveData.UpdatePostedKusanoneReportDate();
                    dataManager.WriteSaveData();
                    Indicator.Stop();
                    // On success the indicator stops and the end popup receives the freshly saved
                    // figures. The yield break below keeps the shared error popup for failures
                    // only.
                    GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/ActionReportEndPopup", commonManager.popupRoot);
                    ActionReportEndPopup are_pop = obj.GetComponent<ActionReportEndPopup>();
                    are_pop.isRankUpdate = is_rankup;
                    are_pop.updateRankNum = rankup_count;
                    are_pop.kusanoneCount = dataManager.systemSaveData.KusanoneCount;
                    are_pop.kusanoneRank = dataManager.systemSaveData.KusanoneRank;
                    are_pop.kusanoneRankName = dataManager.systemSaveData.KusanoneRankName;
                    are_pop.invitedCount = dataManager.systemSaveData.InvitedCount;
                    
                    yield break;
                }
                else if (request.requestData.responseCode == "4180"){
                    // Only 4180, 4181 and 4183 get specific messages; any other code, like any
                    // request error, shows the generic communication failure.
                    title = "エラー";
                    message = "人数を入力してください";
                }
                else if (request.requestData.responseCode == "4181"){
                    title = "エラー";
                    message = "人数が最大人数をオーバーしています";
                }
                else if (request.requestData.responseCode == "4183"){
                    title = "エラー";
                    message = "本日の投稿は完了しています";
                }
                else{
                    title = "エラー";
                    message = "通信に失敗しました";
                }
            }
            else{
                title = "エラー";
                message = "通信に失敗しました";
            }
            Indicator.Stop();
            var pop=TwoButtonPopup.Create();
            pop.SetTexts(title, message);
            pop.SetButtonLeft("ＯＫ", () =>{
            });
        }

        //システムボタン群ここから
        public void NewGame(){
            // Asks for confirmation first. The autosave is reset only when the left button calls
            // NewGameBodyCall, and cancel leaves everything as it was.
            if (!bButtonOK) return;
            if (!dataManager.canDoAfterTouch())return;
			var TP=TwoButtonPopup.Create();
			TP.SetTexts("注意", "このままニューゲームを\n始めますとオートセーブの\n内容が消えてしまいますが、\nよろしいですか？");
            TP.SetButtonLeft("はい", NewGameBodyCall);
            TP.SetButtonRight("キャンセル", ()=>{});
		}

        public void NewGameBodyCall()
        {
            // Wraps the coroutine in a void method so it can serve as a plain popup button
            // callback.
            StartCoroutine(NewGameBody());
        }

        public IEnumerator NewGameBody(){
            // Resets the autosave parameters and deletes the history before choosing the next
            // scene. The chapter checked by BackDL.hasChapter is therefore the reset autosave's
            // chapter.
            yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));

            dataManager.autoSaveData.initParameters();
            dataManager.historyData.Delete();
            // When that chapter is missing, DataDL runs first with SceneFrom set to GameMain;
            // otherwise GameMain loads directly.
            if (!BackDL.hasChapter(dataManager.autoSaveData.Chapter)) {
                dataManager.nextSceneParam ["SceneFrom"] = "GameMain";
                SceneChange ("DataDL");
            } else {
                SceneChange("GameMain");
            }
        }
		public IEnumerator Present(){
			if (!bButtonOK) yield break;
			if (!dataManager.canDoAfterTouch()) yield break;
			// Records the press and ends the animation. The tween is disabled with alpha set back
			// to 1, so the button is left fully visible, and isPresentBoxAnimation is saved as
			// false.
			dataManager.systemSaveData.SetPresentButtonPushedStatus();
			PresentButton.enabled = false;
			UISprite sp = PresentButton.gameObject.GetComponent<UISprite>();
			sp.alpha = 1f;
			dataManager.systemSaveData.isPresentBoxAnimation = false;
			dataManager.WriteSaveData();
			var TW = TwoButtonPopup.CreateLeft();
			TW.SetTexts("[FFA100]★[-] プレミアムピクチャー [FFA100]★[-]", "招待＆クチコミへのご協力ありがとうございました！\n\nこちらからプレミアムピクチャーをダウンロードできます！");
			TW.SetMessColor(50, 20, 0);
			TW.SetPivot (UIWidget.Pivot.Left);
			TW.SetButtonLeft ("受け取る", JumpWallpaperSite);
			TW.SetButtonRight ("キャンセル", ()=>{});
		}
        public void JumpWallpaperSite()
        {
            // Does nothing if TryConnect fails or if the site looked up for the current
            // KusanoneRank is empty.
            if (!CommonManager.TryConnect()) return;

            string site = string.Empty;
            int myGrade = dataManager.systemSaveData.KusanoneRank;
            site = DataManager.GetWallpaperSite(myGrade);
            if (!site.Equals(string.Empty)) {
                Application.OpenURL (site); 
            }
        }

        public IEnumerator PresentHistory(){
            if (!bButtonOK)yield break;
            if (!dataManager.canDoAfterTouch())yield break;
            // Like the scene buttons below, it returns early until Start has finished and
            // canDoAfterTouch allows it, then waits for MoveRoot to go out before changing scene.
            yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
			SceneChange ("Present", FadeType.Now_Now);
		}

        public IEnumerator GameStart(){
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;
			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
            // Unlike NewGameBody, this goes to DataDL only when gameRootData.IsRequireMinimumSet()
            // is true and the autosave chapter is missing.
            if (dataManager.gameRootData.IsRequireMinimumSet() && !BackDL.hasChapter(dataManager.autoSaveData.Chapter))
            {
                dataManager.nextSceneParam["SceneFrom"] = "GameMain";
                SceneChange("DataDL");
            }
            else 
            {
                SceneChange("GameMain");
            }
        }
        public IEnumerator ChapterJump(){
            if (!bButtonOK) yield break;
            if (!dataManager.canDoAfterTouch()) yield break;
			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
			SceneChange("ChapterJump",FadeType.Now_Now);
		}

        public IEnumerator Load(){
            if (!bButtonOK)yield break;
            if (!dataManager.canDoAfterTouch())yield break;
			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
			// SceneFrom is stored before SceneChange so that it is already in place for DataLoad.
			dataManager.nextSceneParam["SceneFrom"] = "TopMenu";
			SceneChange("DataLoad");
		}

        public IEnumerator Shop(){
            if (!bButtonOK)yield break;
            if (!dataManager.canDoAfterTouch())yield break;
			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
			SceneChange("Shop",FadeType.Now_Now);
		}

		public IEnumerator CrystalRoom(){
            if (!bButtonOK)yield break;
            if (!dataManager.canDoAfterTouch())yield break;
			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
			SceneChange("CrystalRoom",FadeType.Now_Now);
		}

        public IEnumerator Return(){
            if (!bButtonOK)yield break;
            if (!dataManager.canDoAfterTouch())yield break;
			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
			SceneChange("Title",FadeType.Now_Now);
		}

        public void Option(){
            if (!bButtonOK)return;
            if (!dataManager.canDoAfterTouch())return;
			// The only system button that opens a popup without leaving the scene or moving
			// MoveRoot out.
			OptionPopup.Create(MoveRoot);
		}


        //追加エピソード数確認用
        IEnumerator getAddEpTotalCount()
        {
            // Saves the flag and raises it, so text-load failures while fetching flow charts open
            // no corruption popup; the saved value is restored at the end.
            bool popupAlreadyShown = textLoadFailurePopup;
            textLoadFailurePopup = true;
            // チャプター数分回す
            for (int iChap = 1; iChap <= 8; iChap++)
            {
                //フローチャートの情報取得
                yield return StartCoroutine(dataManager.getFlowChartInfo(iChap.ToString()));

                // FlowChartInfo holds the result of the getFlowChartInfo call just awaited, so it
                // is read straight after each call.
                string GetFlowChartInfo = dataManager.FlowChartInfo;

                // もし空じゃなかったら。
                if (GetFlowChartInfo != null && GetFlowChartInfo != "")
                {
                    // Invalid JSON or a root that is not an object is skipped. Otherwise "chapter"
                    // must exist, and each entry with a "right" value whose text is not "null"
                    // adds one: entries with right "a", right "null" and no right add 1 in total.
                    Dictionary<string, object> jsonDic = Obnedor.MiniJSON.Json.Deserialize(GetFlowChartInfo) as Dictionary<string, object>;
                    if (jsonDic == null) continue;
                    Dictionary<string, object> iChapJson = jsonDic["chapter"].ToSimpleDictionary() as Dictionary<string, object>;
                    foreach (var i in iChapJson.Values)
                    {
                        Dictionary<string, object> parts = i.ToSimpleDictionary() as Dictionary<string, object>;
                        if (parts.ContainsKey("right") && parts["right"].ToString().CompareTo("null") != 0)
                        {
                            // The field is added to, never reassigned here, so the totals for
                            // chapters 1 to 8 and EV accumulate in it.
                            iNowAddEpCount++;
                        }
                    }
                }
            }
            //別枠
            //フローチャートの情報取得
            yield return StartCoroutine(dataManager.getFlowChartInfo("EV"));

            string GetFlowChartInfoEx = dataManager.FlowChartInfo;

            // もし空じゃなかったら。
            if (GetFlowChartInfoEx != null && GetFlowChartInfoEx != "")
            {
                Dictionary<string, object> jsonDic = Obnedor.MiniJSON.Json.Deserialize(GetFlowChartInfoEx) as Dictionary<string, object>;
				// Every top-level value of the EV chart counts regardless of its content; a root
				// object with 4 keys adds 4.
				if (jsonDic != null) iNowAddEpCount += jsonDic.Values.Count;
			}
            textLoadFailurePopup = popupAlreadyShown;
        }


        // テクスチャロード失敗の場合
        public void OnTextureLoadFailure(object result){
            // Expects an object[] with a message at index 0 and a file path at index 1; anything
            // shorter or of another type is ignored.
            object[] obj = result as object[];
            if (obj != null && obj.Length >= 2){
                DeviceConsole.Log(obj[0]);
                string path = obj[1].ToString();
                DeviceConsole.Log("Delete:" + path);
                // Deletes the file if it exists. Any exception from the check or the delete is
                // caught and only logged.
                try{
                    if (System.IO.File.Exists(path)){
                        System.IO.File.Delete(path);
                    }
                }
                catch{
                    DeviceConsole.Log("Delete failure");
                }
                
            }
        }

        // テキストロード失敗の場合
        public void OnTextLoadFailure(object result){
            // Every failure is logged, but only the first opens the popup; its OK records TopMenu
            // as SceneFrom and changes to DataReDL.
            DeviceConsole.Log(result);
            if (textLoadFailurePopup)return;
            textLoadFailurePopup = true;
            var TP2=TwoButtonPopup.Create();
            TP2.SetTexts("エラー", "ゲームデータに\n破損が見つかりました。\n\nゲームデータを\n再ダウンロードします。");
            TP2.SetButtonLeft("OK",()=>{
                dataManager.AddNextSceneParam("SceneFrom", "TopMenu");
                SceneChange("DataReDL");
            });
        }
    }
}
