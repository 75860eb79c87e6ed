/*
 * Runs the title screen: it plays the intro, shows the terms popup once, checks the
 * device-handover lock, loads the news list, and then sends the player to the next scene. OnAwake
 * reads the terms flag from PlayerPrefs. The Start coroutine then fades in, waits for the longest
 * intro tween, shows the terms popup if needed, calls CheckHandovering and runs GetNews. GetNews
 * ends with a member check or registration and a silent account check. Most handover and account
 * coroutines follow one pattern: an optional forced status check with a restore popup, then an
 * MFRequest with automatic error reactions turned off, then either applying server data or an
 * error popup with an optional retry. The isHandovering and connencting flags are shared between
 * these coroutines and Update, which uses them to hide the touch button and to show or stop the
 * loading indicator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Obnedor
{
	/// <summary>
	/// Scene controller built on SceneBase; dataManager, commonManager, SceneChange and FadeIn used
	/// below come from that base, and popups send their button messages back to this component
	/// through SetToMessageObject or SetCallbackObject.
	/// </summary>
	public class TitleManager : SceneBase
	{
		/// <summary>
		/// Holds the "url" value of the last news entry that has one; OnNewsClick opens it only
		/// when it is not empty, so news without links does nothing on click.
		/// </summary>
		private string url = string.Empty;
		
		/// <summary>
		/// PlayerPrefs key for terms acceptance; a stored 1 means accepted, and any other value or
		/// a missing key counts as not accepted.
		/// </summary>
		private const string TERMS_CHECK_KEY = "termsCheck";

		[SerializeField]
		private UILabel Version;
		[SerializeField]
		private GameObject TouchButton;
		[SerializeField]
		private GameObject DemoObject;
		[SerializeField]
		private GameObject FadeParts;
		[SerializeField]
		private UIPanel TitleParts;
		[SerializeField]
		private UILabel NewsText;
		[SerializeField]
		private GameObject HandoverObject;
		[SerializeField]
		private GameObject TipsObject;
		[SerializeField]
		private GameObject Skipper;
		[SerializeField]
		private GameObject ContentsButton;

		WebView WV		= null;
		/// <summary>
		/// Holds the most recently created error or notice popup from the handover-lock flows; each
		/// new popup overwrites the reference.
		/// </summary>
		TwoButtonPopup TW	= null;

		/// <summary>
		/// Set to true around network work; Update compares it with lastConnecting each frame so
		/// the indicator is shown or stopped only when the value changes.
		/// </summary>
		bool connencting     = false;
		/// <summary>
		/// The connencting value from the previous frame, kept only for that change check in
		/// Update.
		/// </summary>
		bool lastConnecting  = false;
		
		/// <summary>
		/// True while a handover or account-link coroutine is running; Update hides the touch
		/// button and TopMenu refuses to leave while it is set.
		/// </summary>
		bool isHandovering   = false;
		/// <summary>
		/// Set by GetNews once the news request returns without a request to stop the app.
		/// </summary>
		bool isGotNews		 = false;

		/// <summary>
		/// Gates the back-key quit prompt: QuitApplication does nothing while this is true. It
		/// stays true during the intro and while the quit popup is open, and becomes false after
		/// the intro and when "no" is pressed.
		/// </summary>
		private bool showQuitConfirm = true;

		/// <summary>
		/// The enabled intro tween with the largest delay plus duration; its onFinished callback
		/// ends Start's intro wait, and DemoSkip fires it early.
		/// </summary>
		private UITweener finishCheckTween	= null;

		/// <summary>
		/// Mirrors the stored terms flag; while false, the intro wait and terms popup run and Login
		/// refuses to proceed.
		/// </summary>
		private bool checkTerms = false;

		/// <summary>
		/// Reads the terms flag here so Start already knows whether to wait for the intro. The
		/// title widgets start fully transparent and become visible through their tween or through
		/// DemoSkip.
		/// </summary>
		protected override void OnAwake()
		{
			this.GetCheckTerms();
			this.FadeParts.SetActive(true);
			this.TitleParts.alpha = 0.0f;
		}

		/// <summary>
		/// Entry coroutine of the scene; the back-key quit prompt stays blocked until the intro has
		/// finished.
		/// </summary>
		private IEnumerator Start()
		{
			this.showQuitConfirm = true;
			string Ver          = ApplicationInfo.AppVersion;
			Version.text        = "Ver. " + Ver;
			isHandovering       = false;
			
			// On screens at or beyond the given aspect ratio, the handover object and contents
			// button move up by 89 local units and the tips object moves down by the same amount.
			if (Aspect.isOverIPHONE5byRate())
			{
				Vector3	com;

				com = HandoverObject.transform.localPosition;
				HandoverObject.transform.localPosition = new Vector3(com.x, com.y + 89.0f, com.z);
				com = ContentsButton.transform.localPosition;
				ContentsButton.transform.localPosition = new Vector3(com.x, com.y + 89.0f, com.z);
				com = TipsObject.transform.localPosition;
				TipsObject.transform.localPosition =	new Vector3(com.x, com.y - 89.0f, com.z);
			}

			// The contents button is offered only when the auto-save data is already initialized.
			if (this.dataManager.autoSaveData.isInitialized() == true)
			{
				this.ContentsButton.SetActive(true);
			}
			else
			{
				this.ContentsButton.SetActive(false);
			}

			this.finishCheckTween	= null;

			// Captured by the tween callback below. It stays true, so there is no wait, when the
			// terms were already accepted or when no enabled tween exists under DemoObject.
			bool	tweenFinish	= true;

			// The intro is waited for only on a launch where the terms are not yet accepted.
			if (this.checkTerms == false)
			{
				UITweener[] uiTweens = this.DemoObject.GetComponentsInChildren<UITweener>();
				if (uiTweens.Length > 0)
				{
					foreach (var uiTween in uiTweens)
					{
						// The first enabled tween seeds the candidate, so the comparison below
						// never reads a null candidate. Disabled tweens are skipped by the
						// short-circuit on enabled.
						if (this.finishCheckTween == null && uiTween.enabled == true)
						{
							this.finishCheckTween	= uiTween;
						}

						// Keeps the tween that ends last. Example: enabled tweens (delay 0,
						// duration 2) and (delay 1, duration 3) plus a disabled one of duration 10
						// give the second, with an end of 4; the disabled one is ignored.
						if (uiTween.enabled == true &&
							uiTween.delay + uiTween.duration > this.finishCheckTween.delay + this.finishCheckTween.duration)
						{
							this.finishCheckTween	= uiTween;
						}
					}
			
					if (this.finishCheckTween)
					{
						tweenFinish	= false;
						// Registers a callback on the chosen tween's onFinished that flips the
						// captured tweenFinish flag, which releases the polling loop after the
						// fade-in.
						EventDelegate.Set( this.finishCheckTween.onFinished, LambdaCallback.Create( this.finishCheckTween.gameObject, () => {tweenFinish = true;}).Exec);
					}
				}
			}

			// The fade-in runs to completion first; only then is the intro polled frame by frame
			// until it finishes.
			yield return StartCoroutine(FadeIn());

			while (tweenFinish == false)
			{
				yield return null;
			}

			// From this point the back key may open the quit confirmation.
			this.showQuitConfirm	= false;

			if (this.checkTerms == false)
			{
				bool isClose	= false;

				TermsCheckPopup popup	= TermsCheckPopup.Create();
				// Closing the terms popup sets the in-memory flag and also stores 1 under the key,
				// so later launches skip both the intro wait and this popup.
				popup.SetOnClose(() => {isClose = true; this.checkTerms = true; this.FinishCheckTerms();});

				while (isClose == false)
				{
					yield return null;
				}
			}

			// The handover-lock popup is shown before news loading starts, and GetNews runs
			// regardless of whether the lock is set.
			CheckHandovering();
			yield return StartCoroutine(this.GetNews());
		}

		private void GetCheckTerms()
		{
			// Missing or non-1 values give false.
			this.checkTerms	= PlayerPrefs.GetInt(TERMS_CHECK_KEY, 0) == 1;
		}

		private void FinishCheckTerms()
		{
			// Persists acceptance; nothing in this class ever resets it back to 0.
			PlayerPrefs.SetInt(TERMS_CHECK_KEY,	1);
		}

		/// <summary>
		/// When a handover lock is saved, hides the touch button and shows the stored handover code
		/// in a popup that reports back here. The error paths call this again so the lock popup
		/// reappears after an error.
		/// </summary>
		private void CheckHandovering()
		{
			if (dataManager.systemSaveData.HandoverLock == true)
			{
				TouchButton.SetActive(false);
				HandOveringPopup popup = ObnedorTools.CreateFromResourcePrefabInParent<HandOveringPopup>("Prefabs/Popup/HandOveringPopup", commonManager.popupRoot);
				popup.SetTexts(dataManager.systemSaveData.HandoverCode);
				popup.SetToMessageObject(gameObject);
			}
		}
		
		public void HandoverCancel()
		{
			// Starts the cancel flow as a coroutine so it can wait on the status call.
			StartCoroutine(HandoverCancelBody());
		}
		
		/// <summary>
		/// Cancels a pending outgoing handover. A Registed or ResourceVersionError status means
		/// this device's account still exists, so the lock is lifted and a notice is shown. A
		/// NoRegist status means the data has already moved, so HandoverComp registers a new user.
		/// Any other status shows an error whose OK button brings the lock popup back.
		/// </summary>
		private IEnumerator HandoverCancelBody()
		{
			Indicator.Show(30.0f);
			
			APICallFirstMainStatus	api = gameObject.AddComponent<APICallFirstMainStatus>();
			yield return StartCoroutine(api.Call());
			Indicator.Stop();

			if (api.responseType == APICallFirstMainStatus.ResponseType.Registed || api.responseType == APICallFirstMainStatus.ResponseType.ResourceVersionError)
			{
				dataManager.systemSaveData.HandoverLockOFF();
				this.TW = TwoButtonPopup.Create();
	            this.TW.SetTexts("お知らせ", "データ引き継ぎを\n中止しました。");
	            this.TW.SetButtonLeft("ＯＫ", () => {});
			}
			else if( api.responseType == APICallFirstMainStatus.ResponseType.NoRegist )
			{
				// Waits for HandoverComp so its popup follows directly.
				yield return StartCoroutine( HandoverComp() );
			}
			else
			{
   				this.TW = TwoButtonPopup.Create();
   				this.TW.SetTexts("エラー", "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください");
   				this.TW.SetButtonRight("ＯＫ", ()=>{CheckHandovering();});
			}
		}
		
		/// <summary>
		/// Wipes and reinitializes local parameters before registering a new user, so the new
		/// account starts empty. On success the lock is cleared and OK restarts from the Splash
		/// scene. On failure the error OK button calls CheckHandovering again, and the lock stays
		/// in place.
		/// </summary>
		public IEnumerator HandoverComp()
		{
			dataManager.DeleteParameters();
			dataManager.initParameters();
			Indicator.Show(30.0f);
			
			APICallUserRegist	api = gameObject.AddComponent<APICallUserRegist>();
			yield return StartCoroutine(api.Call());
			Indicator.Stop();
			
			if (api.isRegisted)
			{
				dataManager.systemSaveData.HandoverLockOFF();
				this.TW = TwoButtonPopup.Create();
	            this.TW.SetTexts("注意", "データは引き継がれました\nこの後は新規プレイと\nなります。");
	            this.TW.SetButtonRight("ＯＫ", () =>{SceneChange("Splash", FadeType.Now_Now);});
			}
			else
			{
   				this.TW = TwoButtonPopup.Create();
   				this.TW.SetTexts("エラー", "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください");
   				this.TW.SetButtonRight("ＯＫ", ()=>{CheckHandovering();});
			}
		}
		
		public void HandOver()
		{
			// Ignores the press while the touch guard is active.
			if (this.dataManager.canDoAfterTouch() == false)
			{
				return;
			}

			HandOverIDPopup popup	= ObnedorTools.CreateFromResourcePrefabInParent<HandOverIDPopup>("Prefabs/Popup/HandOverIDPopup", this.commonManager.popupRoot);
			popup.SetToMessageObject(this.gameObject);
		}
		
		/// <summary>
		/// Issues a handover code for moving this device's data elsewhere. It first requires a
		/// Registed forced status and otherwise stops silently, with isHandovering cleared. It then
		/// runs the restore popup and requests "handover_code". On success or a resource-version
		/// result it saves the code and sets the lock. CheckHandovering at the end shows the code
		/// popup whenever a lock is saved.
		/// </summary>
		public IEnumerator HandOverStart()
    	{
    		this.isHandovering	= true;

			Indicator.Show( 30.0f);

			APICallForceMainStatus	api	= this.gameObject.AddComponent< APICallForceMainStatus>();
			yield return this.StartCoroutine( api.Call());

			Indicator.Stop();

			// Any status other than Registed aborts before the restore step, with no popup.
			if ( api.responseType != APICallForceMainStatus.ResponseType.Registed)
			{
				this.isHandovering	= false;
				yield break;
			}

			// Restoring happens before the code request, so the request only runs after the
			// restore popup finishes.
			yield return this.StartCoroutine( this.RestoreData() );
			
			Indicator.Show(30.0f);
	        
	        MFRequest	mfReq = MFRequest.AttachRequest( this.gameObject);
	        yield return this.StartCoroutine( mfReq.StartRequest("handover_code", string.Empty, MFRequest.ConnectionMode.Normal));
			
			Indicator.Stop();
			
			if (mfReq.requestData.errorType == MFRequestErrorType.Non ||
				mfReq.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				Dictionary<string, object> dic  = mfReq.requestData.data.ToSimpleDictionary();
	        	// The cast throws if "handover_code" is missing or not a string.
	        	string HandoverID				= (string)dic["handover_code"];
				
				// Setting the lock before storing the code makes Update hide the touch button from
				// the next frame.
				dataManager.systemSaveData.HandoverLockON();
				dataManager.systemSaveData.SetHandoverCode(HandoverID);
			}
			
			this.isHandovering	= false;
			
			// Runs on every path past the restore step, so the code popup appears only if the lock
			// was actually set above.
			CheckHandovering();
		}

		/// <summary>
		/// Polls the restore popup every frame until it reports finished, then destroys it; callers
		/// yield on this between the status check and their main request.
		/// </summary>
		private IEnumerator RestoreData()
		{
			RestorePopup	RP = RestorePopup.Create(this.gameObject, true, true);
			while (RP.isFinish() == false)
			{
				yield return null;
			}
			RP.DestroyObject();
		}

		public void HandOveredCheck(string key)
		{
			// Shows a confirmation for the entered key; its answer comes back as a message to this
			// object.
			HandOveredCheckPopup popup	= ObnedorTools.CreateFromResourcePrefabInParent<HandOveredCheckPopup>("Prefabs/Popup/HandOveredCheckPopup", this.commonManager.popupRoot);
			popup.SetTexts(key);
			popup.SetToMessageObject(this.gameObject);
		}

		public void HandOveredCheckYes(string key)
		{
			StartCoroutine(HandOveredStart(key));
		}

		public void HandOveredCheckNo()
		{
   			// Only shows a notice; no state is changed.
   			this.TW = TwoButtonPopup.Create();
   			this.TW.SetTexts("お知らせ", "データ引き継ぎを\n中止しました。");
   			this.TW.SetButtonLeft("ＯＫ", ()=>{});
		}

    	/// <summary>
    	/// Receives data from another device using an entered code. A device that already has a
    	/// user ID must pass the forced status check and the restore step first; a device with user
    	/// ID 0 skips both. Any status other than Registed ends the coroutine silently.
    	/// </summary>
    	public IEnumerator HandOveredStart( string key )
    	{
    		this.isHandovering	= true;

			Indicator.Show( 30.0f);

			string	keyStringText	= key;

			if (this.dataManager.systemSaveData.UserID != 0)
			{
				APICallForceMainStatus	apiStatus	= this.gameObject.AddComponent< APICallForceMainStatus>();
				yield return this.StartCoroutine( apiStatus.Call());

				Indicator.Stop();

				if ( apiStatus.responseType != APICallForceMainStatus.ResponseType.Registed)
				{
					this.isHandovering	= false;
					yield break;
				}

				yield return this.StartCoroutine( this.RestoreData() );
			}
			
			Indicator.Show(30.0f);
			
			// 引き継ぎ先登録をリクエストする
			MFRequest	mfReq	= MFRequest.AttachRequest( this.gameObject);
			// The key is appended as given, as a query-string fragment starting with "&".
			string	param	= string.Format( "&handover_code={0}", keyStringText);
			// Keeps a resource-version result from triggering MFRequest's automatic reaction, so
			// it is handled as a success below.
			mfReq.ignoreAutoReactionErrorType	= MFRequestErrorType.ResourceVersion;
			yield return this.StartCoroutine( mfReq.StartRequest( "handover_regist", param, MFRequest.ConnectionMode.Normal));
			
			Indicator.Stop();
			
			// 結果取得
			if (mfReq.requestData.errorType == MFRequestErrorType.Non ||
				mfReq.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				TwoButtonPopup	popup	= TwoButtonPopup.Create();

				// Inside the success branch, code "4141" shows a wrong-code error and stays on the
				// title. Any other code clears the lock, applies and writes the server data, and
				// sends OK to the Splash scene. Other error types show no popup at all.
				if (mfReq.requestData.responseCode == "4141")	// まだ登録されていない
				{
					popup.SetButtonLeft("ＯＫ", () => {});
					popup.SetTexts("エラー", "引き継ぎコードが間違っています。\nもう一度ご確認をお願いします。");
				}
				else{
					DataManager.GetDataManager().systemSaveData.HandoverLockOFF();
					APIUserDataResult	ud	= new APIUserDataResult( mfReq.requestData.data.ToSimpleDictionary());
					yield return this.StartCoroutine( DataManager.GetDataManager().SetDataFromAPIResult( ud));
					DataManager.GetDataManager().WriteSaveData();
					popup.SetTexts("お知らせ", "データの引き継ぎが\n完了しました。");
					popup.SetButtonLeft("ＯＫ", () =>{SceneChange("Splash", FadeType.Now_Now);});
				}
			}
			
			this.isHandovering	= false;
		}

		public void OnHandOverButton()
		{
			// Starts the account check with its defaults, isChange true and an empty openStr.
			CheckMailID();
		}

		public void OnFirstPlayButton()
		{
			// Setting the flag before starting the coroutine lets Update show the indicator while
			// the login request runs.
			this.connencting = true;
			StartCoroutine(this.LoginInternal());
		}

		public void CheckMailID()
		{
			// Default arguments make this the interactive, non-login variant of the check.
			StartCoroutine( this.SendAccountExistCheck());
		}

		/// <summary>
		/// Turns the account_check flags into a popup number for SendAccountExistCheck. With
		/// registration 1 and game data 1: social link 1 and enable 1 gives 0 when equal_flg is 1
		/// and 4 otherwise; social link 1 with enable not 1 gives 3; no social link gives 3 if
		/// beforesetting is 1 and 2 otherwise. With registration 1 and no game data: social link 1
		/// with enable 1 gives 5, anything else gives 1. Without registration, social link 1 with
		/// enable not 1 gives 6, and everything else gives 0.
		/// </summary>
		protected int MailIDLinksetCheck( object requestData)
		{
			int		result 			= 0;

			int 	mailid_regist 	= 0;
			string 	mailid_address 	= string.Empty;
			int 	gamedata_link 	= 0;
			int 	socialid_link 	= 0;
			int 	socialid_link_enable 	= 0;
			int		equal_flg		= 0;
			int		beforesetting = 0;

			result			= 0;

			Dictionary<string, object> dic = requestData.ToSimpleDictionary();

			// Each indexer throws if the server omits that key, and the whole check then fails
			// inside the caller.
			mailid_regist = dic["mailid_regist"].ToInt();
			mailid_address = System.Convert.ToString(dic["mailid_address"]);
			gamedata_link = dic["gamedata_link"].ToInt();
			socialid_link = dic["socialid_link"].ToInt();
			socialid_link_enable = dic["socialid_link_enable"].ToInt();
			equal_flg = dic["equal_flg"].ToInt();
			beforesetting = dic["beforesetting"].ToInt();

			// ナイトメアIDポップアップ分岐
			if(mailid_regist == 1)
			{
				// 端末に紐付くゲーム進捗データあり
				if(gamedata_link == 1)
				{
					// 端末に紐付くソーシャルIDあり
					if(socialid_link == 1)
					{
						// 端末に紐付くソーシャルIDの状態確認
						if(socialid_link_enable == 1)
						{
							// 端末単位の引き継ぎIDフラグ
							if(equal_flg == 1)
							{}
							else{result = 4;}
						}
						else
						{
							// Registered and linked, but the social link is not enabled, which
							// gives popup 3.
							result = 3;
						}
					}
					else
					{
						// Registered with game data but no social link: beforesetting picks
						// between popup 3 and popup 2.
						if(beforesetting == 1)
						{
							result = 3;
						}
						else
						{
							result = 2;
						}
					}
				}
				else
				{
					// 端末に紐付くソーシャルIDあり
					if(socialid_link == 1)
					{
						// 端末に紐付くソーシャルIDの状態確認
						if(socialid_link_enable == 1)
						{
							// Registered, no game data, and an enabled social link give popup 5;
							// every other combination in this branch gives 1.
							result = 5;
						}
						else
						{
							result = 1;
						}
					}
					else
					{
						result = 1;
					}
				}
			}
			else
			{
				// 端末に紐付くソーシャルIDあり
				if(socialid_link == 1)
				{
					// 端末に紐付くソーシャルIDの状態確認
					if(socialid_link_enable == 1)
					{}
					else{result = 6;}
				}
			}
			// Result 6 becomes 99 once the unlink flag is saved. The caller has no case for 99, so
			// it falls to the default branch and popup C is not shown again.
			if(result == 6)
			{
				DataManager	dataMng			= DataManager.GetDataManager();
				SystemSaveData systemSD		= dataMng.systemSaveData;
				if(systemSD.IsNmpIDUnlink == true)
				{
					result = 99;
				}
				else{}
			}
			return result;
		}

		public void OpenHandOverInputFirstPopup()
		{
			// First-time prompt used by Login when the first-check flag is not yet set.
			HandOverInputFirstPopup popup	= HandOverInputFirstPopup.Create();
			popup.SetCallbackObject(this.gameObject);
		}

		public void OpenHandOverPopup(string nmpidmode, string nmpid)
		{
			HandOverPopup popup	= HandOverPopup.Create();
			// The mode string and ID are copied onto the popup before it reports back here.
			popup.nmpidmode 	= nmpidmode;
			popup.nmpid 		= nmpid;
			popup.SetCallbackObject(this.gameObject);
		}

		private void OpenMailIDHandoverPopup()
		{
			MailIDHandoverPopup popup	= MailIDHandoverPopup.Create();
			popup.SetCallbackObject(this.gameObject);
		}

		private void OpenMailIDOldHandOverPopup(ArrayList arr)
		{
			// Expects at least three entries. Non-string entries become null through "as", and a
			// shorter list throws when indexed.
			string nmpid		= arr[0] as string;
			string input_passCode		= arr[1] as string;
			string return_popup = arr[2] as string;
			MailIDOldHandoverPopup popup	= MailIDOldHandoverPopup.Create();
			popup.nmpid	= nmpid;
			popup.input_passCode	= input_passCode;
			popup.return_popup	= return_popup;
			popup.SetCallbackObject(this.gameObject);
		}

		public void OpenMailIDRegistPopup()
		{
			OpenMailIDRegistPopup(string.Empty, string.Empty);
		}

		/// <summary>
		/// Creates the registration popup wired back to this object.
		/// </summary>
		public void OpenMailIDRegistPopup(string nmpid, string pass)
		{
			MailIDRegistPopup popup	= MailIDRegistPopup.Create();
			popup.SetCallbackObject(this.gameObject);
		}

		private void OpenMailIDRegistFirstPopup(string nmpid)
		{
			// ナイトメアIDのポップアップ非表示フラグ
			var dataMng		= DataManager.GetDataManager();
			var systemSD	= dataMng.systemSaveData;
			// Sets the link-display flag before the popup opens, so a later Login with the
			// first-check flag set goes straight to LoginInternal.
			systemSD.SetNmpIDLinkDispFlg(true);

			MailIDRegistFirstPopup popup	= MailIDRegistFirstPopup.Create();
			popup.nmpid =nmpid;
			popup.SetCallbackObject(this.gameObject);
		}
		public void OpenMailIDAddChangePopup(ArrayList arr)
		{
			// Unpacks a three-entry list; the order is old ID, new ID, password.
			string oldnmpid		= arr[0] as string;
			string newnmpid		= arr[1] as string;
			string password		= arr[2] as string;
			OpenMailIDAddChangePopup(oldnmpid, newnmpid, password);
		}
		public void OpenMailIDAddChangePopup(string oldMailID, string newMailID, string password)
		{
			MailIDAddChangePopup popup	= MailIDAddChangePopup.Create();
			popup.nmpid = oldMailID;
			popup.new_nmpid = newMailID;
			popup.input_password = password;
			popup.SetCallbackObject(this.gameObject);
		}
		public void OpenMailIDPassReissuePopup(string nmpid)
		{
			// Copies the ID into the reissue popup so the user does not have to retype it.
			MailIDPassReissuePopup popup	= MailIDPassReissuePopup.Create();
			popup.nmpid = nmpid;
			popup.SetCallbackObject(this.gameObject);
		}

		// A 引き継ぎの確認（共通）
		protected void OpenMailIDLinksetPopup(string nmpID)
		{
			// Popup for cases 3 and 4; it takes the ID and reports back to this object.
			MailIDLinksetPopup popup = MailIDLinksetPopup.Create();
			popup.nmpid = nmpID;
			popup.SetCallbackObject(this.gameObject);
		}

		// B-1
		protected void OpenMailIDLinksetPopupA(string nmpID)
		{
			string title = "お知らせ";
			// Bracketed hex values are NGUI color tags and "[-]" ends one; the ID is inserted into
			// the middle of the text.
			string mess = string.Format("[321400]このスマホには[006BFF]ナイトメアID[-]が登録されています。\n\n[FF1B00]{0}[-]\n\n[006BFF]ナイトメアID[-]に『オズの国の歩き方』のデータを登録します。", nmpID);

			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts(title, mess);
			popup.SetMessColor(255,255,255,255);
			popup.SetMessSizeWidth(360);
			popup.SetPivot(UIWidget.Pivot.Left);
			// "Yes" links this device's game data to the shown ID through SendAccountLinkset;
			// there is no "no" button.
			popup.SetButtonLeft("はい", () => {StartCoroutine( SendAccountLinkset( nmpID));});
		}

		// B-2
		protected void OpenMailIDLinksetPopupB(string nmpID)
		{
			string title = "お知らせ";
			string mess = string.Format("[321400]このスマホには[006BFF]ナイトメアID[-]が登録されています。\n\n[FF1B00]{0}[-]\n\n以前のスマホからゲームデータを引っ越して持ってきますか？", nmpID);
			
			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts(title, mess);
			popup.SetMessColor(255,255,255,255);
			popup.SetMessSizeWidth(360);
			popup.SetMessSizeHeight(360);
			popup.SetPivot(UIWidget.Pivot.Left);
			// "Yes" pulls data over through the automatic handover; "no" moves to B2, whose own
			// "no" returns here, so the user loops until choosing "yes" in one of the two.
			popup.SetButtonLeft("はい", () => {StartCoroutine( SendHandoverAutoRegist( nmpID));});
			popup.SetButtonRight("いいえ", () => {OpenMailIDLinksetPopupB2( nmpID);});
		}

		// B-2
		protected void OpenMailIDLinksetPopupB2(string nmpID)
		{
			string title = "お知らせ";
			string mess = string.Format("[321400]ナイトメアIDに登録してある、[006BFF]別のスマホの[-][FF0000]『オズの国の歩き方』[-]のデータ（進行状況や課金情報など）を消して[006BFF]新規として[-]はじめます。\n\n以前の[006BFF]別のスマホ[-]にある[FF0000]『オズの国の歩き方』[-]のデータは削除され引き継ぎで持ってくることができなくなりますが、よろしいですか？");
			
			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts(title, mess);
			popup.SetMessColor(255,255,255,255);
			popup.SetMessSizeHeight(360);
			popup.SetPivot(UIWidget.Pivot.Left);
			// Confirming here links the current data to the ID instead of pulling data over.
			popup.SetButtonLeft("はい", () => {StartCoroutine( SendAccountLinkset( nmpID));});
			popup.SetButtonRight("いいえ", () => {OpenMailIDLinksetPopupB( nmpID);});
		}

		// B-3
		protected void OpenMailIDLinksetPopupC()
		{
			string title = "お知らせ";
			string mess = "[321400]登録されていた[006BFF]ナイトメアID[-]は、別のスマホの[FF0000]『オズの国の歩き方』[-]へ引き継ぎされました。\n\nこのスマホの[FF0000]『オズの国の歩き方』[-]が登録されている[006BFF]ナイトメアID[-]はありません。\n\nもう一度新しい[006BFF]ナイトメアID[-]の登録をしてくださいね。";

			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts(title, mess);
			popup.SetMessColor(255,255,255,255);
			popup.SetMessSizeHeight(360);
			popup.SetPivot(UIWidget.Pivot.Left);
			// "Yes" clears the registration and link-display flags and sets the unlink flag, then
			// reloads Title. The unlink flag turns later result 6 into 99, so this popup is not
			// repeated.
			popup.SetButtonLeft("はい", () =>
		    {
				var dataMng		= DataManager.GetDataManager();
				var systemSD	= dataMng.systemSaveData;
				systemSD.SetNmpIDRegistFlg(false);
				systemSD.SetNmpIDLinkDispFlg(false);
				systemSD.SetNmpIDUnlinkFlg(true);
				SceneChange("Title", FadeType.Normal);
			});
		}

		protected void OpenMailIDLinksetPopupD(string nmpID)
		{
			string title = "お知らせ";
			string mess = string.Format("[321400]このスマホには下記の[006BFF]ナイトメアID[-]が上書きで登録されています。\n\n[FF1B00]{0}[-]\n\nこのスマホの[FF0000]『オズの国の歩き方』[-]のデータは、別のナイトメアＩＤに紐付けされていますので、上記のナイトメアIDのデータに紐付けし直します。", nmpID);
			
			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts(title, mess);
			popup.SetMessColor(255,255,255,255);
			popup.SetMessSizeHeight(260);
			popup.SetPivot(UIWidget.Pivot.Left);
			// Only one button is given: "yes" relinks the data to the shown ID.
			popup.SetButtonLeft("はい", () => {StartCoroutine( SendAccountLinkset( nmpID));});
			
		}

		private void OpenFinishHandOverPopup()
		{
			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts("データ引き継ぎ", "データの引き継ぎが\n完了しました。");
			// Restarting from Splash reloads the scene flow with the newly written save data.
			popup.SetButtonLeft("ＯＫ", () =>{SceneChange("Splash", FadeType.Now_Now);});
		}

		// メンバー情報の取得に失敗しました 表示
		public void MemberError()
		{
			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts("エラー", "メンバー情報の取得に\n失敗しました\nタイトル画面へ戻ります\n\n通信が安定した状態にして\nもう一度お試しください");
			popup.SetButtonRight("ＯＫ", () =>{SceneChange("Title", FadeType.Normal_Now);});
		}
		
		/// <summary>
		/// Pulls data onto this device using an ID and a pass code from arr[0] and arr[1], both
		/// URL-escaped. On code "2000" it applies and writes the server data, sets the first-check
		/// and link-display flags and shows the finish popup. Other outcomes fall through to one
		/// shared error popup.
		/// </summary>
		public IEnumerator SendHandoverMailRegist(ArrayList arr)
    	{
			// 他端末登録元からのメール送信
			
			string handoverCode		= arr[0] as string;
			string passCode			= arr[1] as string;

    		this.isHandovering	= true;

			Indicator.Show( 30.0f);

			// MemberAuth実行
			if (this.dataManager.systemSaveData.UserID != 0)
			{
				// MemberAuth実行
				var	apiStatus	= this.gameObject.AddComponent<APICallForceMainStatus>();
				yield return this.StartCoroutine( apiStatus.Call());

				Indicator.Stop();

				if ( apiStatus.responseType != APICallForceMainStatus.ResponseType.Registed)
				{
					this.isHandovering	= false;
					// Unlike HandOveredStart, a failed status check here tells the user through
					// MemberError.
					this.MemberError();
					yield break;
				}

				yield return this.StartCoroutine( this.RestoreData() );
			}
			
			Indicator.Show( 30.0f);
			
			string	param	= string.Empty;
			param	+= string.Format( "&handover_id={0}", System.Uri.EscapeDataString(handoverCode)); // ナイトメアID
			param	+= string.Format( "&handover_pass={0}", System.Uri.EscapeDataString(passCode)); // 引き継ぎ交換コード

			var	request	= MFRequest.AttachRequest( this.gameObject);
			// Turns off every automatic error reaction, so each outcome of this request is handled
			// only by the code below.
			request.ignoreAutoReactionErrorType	= MFRequestErrorType.All;
			yield return this.StartCoroutine( request.StartRequest( "handover_mailregist", param, MFRequest.ConnectionMode.Normal));
			
			string title	= string.Empty;
			string message	= string.Empty;
			if (request.requestData.errorType == MFRequestErrorType.Non ||
				request.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				// Only "2000" counts as success here, even when errorType is Non.
				if (request.requestData.responseCode == "2000")
				{//Success Load
					DataManager	dataMng		= DataManager.GetDataManager();
					SystemSaveData systemSD	= dataMng.systemSaveData;

					APIUserDataResult	userData	= new APIUserDataResult( request.requestData.data.ToSimpleDictionary());
					yield return this.StartCoroutine( dataMng.SetDataFromAPIResult( userData));
					dataMng.WriteSaveData();

					systemSD.SetNmpIDFirstCheckFlg(true);	// ナイトメアIDの確認フラグ
					systemSD.SetNmpIDLinkDispFlg(true);

					Indicator.Stop();

					this.isHandovering	= false;

					this.OpenFinishHandOverPopup();

					yield break;
				}
				else
				{//Failed account check
					title	= "エラー";
					try
					{
						// Code "5143" gets its own message. Other codes use the server message
						// plus the code, or the generic network text when there is no server
						// message.
						if (request.requestData.responseCode == "5143")
						{
							message	= "[321400]ナイトメアIDが見つかりません。ナイトメアIDの確認をお願いします。\n\n未登録または変更申請中の方は、[FF0000]処理を完了させてから[-]引き継ぎをしてください。";
						}
						else
						{
							if (!string.IsNullOrEmpty( request.requestData.errorMessage))
							{
								message	= string.Format( "{0}\n\n（エラーコード：{1}）", request.requestData.errorMessage, request.requestData.responseCode.code);
							}
							else
							{
								message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
							}
						}
					}
					catch (System.NullReferenceException)
					{
						message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
					}
				}
			}
			else
			{
				title	= "エラー";
				message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
			}

			// The flag and indicator are cleared before the popup, so the touch button returns
			// while the error is shown.
			this.isHandovering	= false;
			Indicator.Stop();

	        TwoButtonPopup	tbp = TwoButtonPopup.Create();
	        tbp.SetTexts( title, message);
	        tbp.SetButtonRight( "タイトルへ", () => {SceneChange("Title", FadeType.Normal);});
			// Codes "4141" and "5143" get a left-aligned message and no retry. Every other failure
			// adds a resend button that reruns this coroutine with the same arr.
			if (request.requestData.responseCode == "4141" || request.requestData.responseCode == "5143")//request error
			{
				tbp.SetPivot(UIWidget.Pivot.Left);
				if (request.requestData.responseCode == "5143")
				{
					tbp.SetMessColor(255,255,255,255);
				}
			}
			else
			{
				tbp.SetButtonLeft( "再送信", () => {StartCoroutine(SendHandoverMailRegist( arr));});
			}
		}

		// 自動引き継ぎ
		public IEnumerator SendHandoverAutoRegist(string handoverCode)
    	{
    		this.isHandovering	= true;

			Indicator.Show( 30.0f);

			// MemberAuth実行
			if (this.dataManager.systemSaveData.UserID != 0)
			{
				// MemberAuth実行
				var	apiStatus	= this.gameObject.AddComponent<APICallForceMainStatus>();
				yield return this.StartCoroutine( apiStatus.Call());

				Indicator.Stop();

				if ( apiStatus.responseType != APICallForceMainStatus.ResponseType.Registed)
				{
					this.isHandovering	= false;
					this.MemberError();
					yield break;
				}

				yield return this.StartCoroutine( this.RestoreData() );
			}
			
			Indicator.Show( 30.0f);
			
			string	param	= string.Empty;
			param	+= string.Format( "&handover_id={0}", System.Uri.EscapeDataString(handoverCode)); // ナイトメアID

			var	request	= MFRequest.AttachRequest( this.gameObject);
			request.ignoreAutoReactionErrorType	= MFRequestErrorType.All;
			yield return this.StartCoroutine( request.StartRequest( "handover_autoregist", param, MFRequest.ConnectionMode.Normal));
			
			string title	= string.Empty;
			string message	= string.Empty;
			if (request.requestData.errorType == MFRequestErrorType.Non ||
				request.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				if (request.requestData.responseCode == "2000")
				{//Success Load
					DataManager	dataMng		= DataManager.GetDataManager();
					SystemSaveData systemSD	= dataMng.systemSaveData;

					APIUserDataResult	userData	= new APIUserDataResult( request.requestData.data.ToSimpleDictionary());
					yield return this.StartCoroutine( dataMng.SetDataFromAPIResult( userData));
					dataMng.WriteSaveData();

					systemSD.SetNmpIDFirstCheckFlg(true);	// ナイトメアIDの確認フラグ
					systemSD.SetNmpIDLinkDispFlg(true);
					// Marks the ID as registered, so a silent account check afterwards takes the
					// registered branch.
					systemSD.SetNmpIDRegistFlg(true);
					systemSD.SetNmpIDUnlinkFlg(false);

					Indicator.Stop();

					this.isHandovering	= false;

					this.OpenFinishHandOverPopup();

					yield break;
				}
				else
				{//Failed account check
					title	= "エラー";
					try
					{
							if (!string.IsNullOrEmpty( request.requestData.errorMessage))
							{
								message	= string.Format( "{0}\n\n（エラーコード：{1}）", request.requestData.errorMessage, request.requestData.responseCode.code);
							}
							else
							{
								message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
							}
					}
					catch (System.NullReferenceException)
					{
						message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
					}
				}
			}
			else
			{
				title	= "エラー";
				message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
			}

			this.isHandovering	= false;
			Indicator.Stop();

	        TwoButtonPopup	tbp = TwoButtonPopup.Create();
	        tbp.SetTexts( title, message);
	        tbp.SetButtonRight( "タイトルへ", () => {SceneChange("Title", FadeType.Normal);});
			// Only code "4141" removes the resend button here; the resend button retries with the
			// same ID.
			if (request.requestData.responseCode == "4141")//request error
			{
				tbp.SetPivot(UIWidget.Pivot.Left);
			}
			else
			{
				tbp.SetButtonLeft( "再送信", () => {StartCoroutine(this.SendHandoverAutoRegist(handoverCode));});
			}
		}

		/// <summary>
		/// Pulls data using an ID from arr[0] and a handover code from arr[1]. It follows the same
		/// status, request and success steps as the other handover coroutines, but has its own
		/// messages for codes "5142" and "5143".
		/// </summary>
		public IEnumerator SendHandoverAccountRegist(ArrayList arr)
    	{
			// 他端末登録先からのメール送信
			
			string nmpID			= arr[0] as string;
			string handoverCode			= arr[1] as string;
			
    		this.isHandovering	= true;

			Indicator.Show( 30.0f);

			// MemberAuth実行
			if (this.dataManager.systemSaveData.UserID != 0)
			{
				// MemberAuth実行
				var	apiStatus	= this.gameObject.AddComponent<APICallForceMainStatus>();
				yield return this.StartCoroutine( apiStatus.Call());

				Indicator.Stop();

				if ( apiStatus.responseType != APICallForceMainStatus.ResponseType.Registed)
				{
					this.isHandovering	= false;
					MemberError();
					yield break;
				}

				yield return this.StartCoroutine( this.RestoreData() );
			}

			Indicator.Show( 30.0f);
			
			string	param	= string.Empty;
			param	+= string.Format( "&handover_id={0}", System.Uri.EscapeDataString(nmpID)); // nmpid
			// The handover code is appended unescaped, while the ID above is URL-escaped.
			param	+= string.Format( "&handover_code={0}", handoverCode); // 引き継ぎ交換コード
		
			var	request	= MFRequest.AttachRequest( this.gameObject);
			request.ignoreAutoReactionErrorType	= MFRequestErrorType.All;
			yield return this.StartCoroutine( request.StartRequest( "handover_accountregist", param, MFRequest.ConnectionMode.Normal));
			
			string title	= string.Empty;
			string message	= string.Empty;
			if (request.requestData.errorType == MFRequestErrorType.Non ||
				request.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				if (request.requestData.responseCode == "2000")
				{//Success Load
					DataManager	dataMng		= DataManager.GetDataManager();
					SystemSaveData systemSD	= dataMng.systemSaveData;

					APIUserDataResult	userData	= new APIUserDataResult( request.requestData.data.ToSimpleDictionary());
					yield return this.StartCoroutine( dataMng.SetDataFromAPIResult( userData));
					dataMng.WriteSaveData();
					
					systemSD.SetNmpIDFirstCheckFlg(true);	// ナイトメアIDの確認フラグ
					systemSD.SetNmpIDLinkDispFlg(true);
					
					Indicator.Stop();

					this.isHandovering	= false;

					this.OpenFinishHandOverPopup();

					yield break;
				}
				else
				{//Failed account check
					title	= "エラー";
					try
					{
						// "5142" and "5143" each have their own message; other codes use the
						// server message and code or the generic text.
						if (request.requestData.responseCode == "5142")//request error
						{
							message	= "[321400]引き継ぎコードを発行した端末に、ナイトメアIDが登録されています。ナイトメアIDで引き継ぎを行ってください。";
						} 
						else if (request.requestData.responseCode == "5143")//request error
						{
							message	= "[321400]ナイトメアIDが見つかりません。ナイトメアIDの確認をお願いします。\n\n未登録または変更申請中の方は、[FF0000]処理を完了させてから[-]引き継ぎをしてください。";
						}
						else
						{
							if (!string.IsNullOrEmpty( request.requestData.errorMessage))
							{
								message	= string.Format( "{0}\n\n（エラーコード：{1}）", request.requestData.errorMessage, request.requestData.responseCode.code);
							}
							else
							{
								message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
							}
						}
					}
					catch (System.NullReferenceException)
					{
						message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
					}
				}
			}
			else
			{
				title	= "エラー";
				message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
			}

			this.isHandovering	= false;
			Indicator.Stop();

	        TwoButtonPopup	tbp = TwoButtonPopup.Create();
	        tbp.SetTexts( title, message);
	        tbp.SetButtonRight( "タイトルへ", () => {SceneChange("Title", FadeType.Normal);});
			// Codes "4141", "5142" and "5143" end without a resend button; "5143" also sets the
			// message color.
			if (request.requestData.responseCode == "4141" || request.requestData.responseCode == "5142" || request.requestData.responseCode == "5143")//request error
			{
				tbp.SetPivot(UIWidget.Pivot.Left);
				if (request.requestData.responseCode == "5143")
				{
					tbp.SetMessColor(255,255,255,255);
				}
			}
			else
			{
				tbp.SetButtonLeft( "再送信", () => {StartCoroutine(this.SendHandoverAccountRegist(arr));});
			}
		}

		/// <summary>
		/// Asks the server how this device's account is linked and reacts to the answer. isChange
		/// false (from GetNews) is the quiet mode. openStr "Login" comes from Login, and an empty
		/// openStr comes from the handover button. On code "2000" the flags go through
		/// MailIDLinksetCheck. Cases 1 to 6 open their popup whatever isChange is, and only the
		/// default branch checks isChange and openStr.
		/// </summary>
		public IEnumerator SendAccountExistCheck(bool isChange = true, string openStr = "")
		{
			Indicator.Show(30.0f);

			string	param	= string.Empty;

			var	request	= MFRequest.AttachRequest( this.gameObject);
			request.ignoreAutoReactionErrorType	= MFRequestErrorType.All;
			// The request sends no parameters; the server identifies the device by other means.
			yield return this.StartCoroutine( request.StartRequest( "account_check", param, MFRequest.ConnectionMode.Normal));
			
			string title	= string.Empty;
			string message	= string.Empty;

			int 	ResCode 	= 0;
			string 	NmpID 		= string.Empty;
			int 	GameDataLink 	= 0;
			int 	SocialIDLink 	= 0;
			int 	SocialIDLinkEnable 	= 0;
			int		EqualFlg 		= 0;
			int		BeforeSetting	= 0;

			if (request.requestData.errorType == MFRequestErrorType.Non ||
				request.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				if (request.requestData.responseCode == "2000")
				{//Success Load
					DataManager	dataMng		= DataManager.GetDataManager();
					SystemSaveData systemSD	= dataMng.systemSaveData;

					Dictionary<string, object> dic = request.requestData.data.ToSimpleDictionary();
					ResCode = dic["mailid_regist"].ToInt();
					NmpID = System.Convert.ToString(dic["mailid_address"]);
					GameDataLink = dic["gamedata_link"].ToInt();
					SocialIDLink = dic["socialid_link"].ToInt();
					SocialIDLinkEnable = dic["socialid_link_enable"].ToInt();
					EqualFlg = dic["equal_flg"].ToInt();
					BeforeSetting = dic["beforesetting"].ToInt();

					// Example: mailid_regist 1, gamedata_link 0 and socialid_link 0 give 1, which
					// opens popup A with the returned address.
					int popup_type = this.MailIDLinksetCheck(request.requestData.data);

					Indicator.Stop();
					switch ( popup_type)
					{
						case 1:OpenMailIDLinksetPopupA(NmpID);break;// B-1
						case 2:OpenMailIDLinksetPopupB(NmpID);break;// B-2
						case 3:OpenMailIDLinksetPopup(NmpID);break;// A
						case 4:OpenMailIDLinksetPopup(NmpID);break;// A
						case 5:OpenMailIDLinksetPopupD(NmpID);break;// B-4
						case 6:OpenMailIDLinksetPopupC();break;// B-3
						// Reached for results 0 and 99. The saved registration flag always follows
						// mailid_regist here, even in quiet mode; only the follow-up popup or
						// login depends on isChange.
						default:
							if(ResCode == 1)
							{
								systemSD.SetNmpIDRegistFlg(true);	// ナイトメアIDの登録フラグ
								if(isChange == true)
								{
									// From Login, a registered ID opens the first-registration
									// popup; from the handover button, it opens the handover popup
									// in "regist" mode.
									if(openStr == "Login")
									{
										OpenMailIDRegistFirstPopup(NmpID);
									}
									else
									{
										OpenHandOverPopup("regist", NmpID);
									}
								}
							}
							else
							{
								systemSD.SetNmpIDRegistFlg(false);	// ナイトメアIDの登録フラグ
								if(isChange == true)
								{
									// From Login with no registered ID, the game logs in directly;
									// from the handover button, the handover popup opens in
									// "unregist" mode.
									if(openStr == "Login")
									{
										this.connencting = true;
										StartCoroutine(this.LoginInternal());
									}
									else
									{
										OpenHandOverPopup("unregist", string.Empty);
									}
								}
							}
							break;
					}
					yield break;
				}
				else
				{
					Indicator.Stop();
					if(isChange == true)
					{
						// With an empty openStr, a non-"2000" code starts the login instead of
						// showing an error. Other openStr values get an error popup.
						if(openStr == string.Empty)
						{
							this.connencting = true;
							StartCoroutine(this.LoginInternal());
						}
						else
						{
							title	= "エラー";
							try
							{
								{
									if (!string.IsNullOrEmpty( request.requestData.errorMessage))
									{
										message	= string.Format( "{0}\n\n（エラーコード：{1}）", request.requestData.errorMessage, request.requestData.responseCode.code);
									}
									else
									{
										message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
									}
								}
							}
							catch (System.NullReferenceException)
							{
								message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
							}
							
							var tbp	= TwoButtonPopup.Create();
							tbp.SetTexts( title, message);
							tbp.SetMessSizeWidth(360);
							tbp.SetPivot(UIWidget.Pivot.Left);
							tbp.SetButtonRight( "閉じる");
							// Only code "5201" offers a resend, which repeats the interactive
							// check with the same openStr.
							if (request.requestData.responseCode == "5201")
							{
								tbp.SetButtonLeft( "再送信", () => {StartCoroutine( this.SendAccountExistCheck( true, openStr));});
							}
						}
					}
				}
			}
			else
			{
				Indicator.Stop();
				// A transport failure is reported only in interactive mode; the quiet check from
				// GetNews ends without a popup.
				if(isChange == true)
				{
					title	= "エラー";
					message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
					
					var tbp	= TwoButtonPopup.Create();
					tbp.SetTexts( title, message);
					tbp.SetMessSizeWidth(360);
					tbp.SetButtonRight( "閉じる");
				}
			}
		}

		/// <summary>
		/// Requests registration of an ID and pass code from arr[0] and arr[1]. On "2000" it passes
		/// mailid_regist to OpenFinishAccountRegistPopup. On failure it shows a close button, plus
		/// a resend button only for codes "5200" and "5202".
		/// </summary>
		public IEnumerator SendAccountRegist(ArrayList arr)
    	{
			// メールアドレスの登録申請
			
			string handoverCode		= arr[0] as string;
			string passCode			= arr[1] as string;

			Indicator.Show( 30.0f);
			
			Debug.Log("nmpid:" + handoverCode);

			string	param	= string.Empty;
			param	+= string.Format( "&handover_id={0}", System.Uri.EscapeDataString(handoverCode)); // ナイトメアID
			param	+= string.Format( "&handover_pass={0}", System.Uri.EscapeDataString(passCode)); // 引き継ぎ交換コード
			
			var	request	= MFRequest.AttachRequest( this.gameObject);
			request.ignoreAutoReactionErrorType	= MFRequestErrorType.All;
			yield return this.StartCoroutine( request.StartRequest( "account_regist", param, MFRequest.ConnectionMode.Normal));
			
			string title	= string.Empty;
			string message	= string.Empty;

			int mailid_regist = 0;

			if (request.requestData.errorType == MFRequestErrorType.Non ||
				request.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				if (request.requestData.responseCode == "2000")
				{//Success Load
					Dictionary<string, object> dic = request.requestData.data.ToSimpleDictionary();
					Debug.Log("account_regist:" + dic["mailid_regist"].ToString());
					// The result number picks the message and the follow-up in
					// OpenFinishAccountRegistPopup.
					mailid_regist = dic["mailid_regist"].ToInt();
					
					Indicator.Stop();
					
					this.OpenFinishAccountRegistPopup(mailid_regist, handoverCode, passCode);
					
					yield break;
				}
				else
				{
					title	= "エラー";
					try
					{
						{
							if (!string.IsNullOrEmpty( request.requestData.errorMessage))
							{
								message	= string.Format( "{0}\n\n（エラーコード：{1}）", request.requestData.errorMessage, request.requestData.responseCode.code);
							}
							else
							{
								message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
							}
						}
					}
					catch (System.NullReferenceException)
					{
						message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
					}
				}
			}
			else
			{
				title	= "エラー";
				message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
			}

			Indicator.Stop();
			var tbp	= TwoButtonPopup.Create();
			tbp.SetTexts( title, message);
			tbp.SetMessSizeWidth(360);
			tbp.SetButtonRight( "閉じる");
			if (request.requestData.responseCode == "5200" || request.requestData.responseCode == "5202")
			{
				tbp.SetButtonLeft( "再送信", () => {StartCoroutine( this.SendAccountRegist( arr));});
			}
    	}

		/// <summary>
		/// Requests a change from an old ID to a new one, using arr entries in the order old, new,
		/// password. The addchange_regist result goes to OpenFinishAccountAddChangePopup. A resend
		/// is offered only for "5200" and "5204".
		/// </summary>
		public IEnumerator SendAccountAddChange(ArrayList arr)
    	{
			// メールアドレスの変更申請
			
			string oldMailID		= arr[0] as string;
			string newMailID		= arr[1] as string;
			string password			= arr[2] as string;

			Indicator.Show( 30.0f);

			Debug.Log("nmpid_old:" + oldMailID);
			Debug.Log("nmpid_new:" + newMailID);

			string	param	= string.Empty;
			param	+= string.Format( "&old_mail_id={0}", System.Uri.EscapeDataString(oldMailID)); // 旧ナイトメアID
			param	+= string.Format( "&new_mail_id={0}", System.Uri.EscapeDataString(newMailID)); // 新ナイトメアID
			param	+= string.Format( "&old_mail_pass={0}", System.Uri.EscapeDataString(password)); // 旧パスワード
			
			var	request	= MFRequest.AttachRequest( this.gameObject);
			request.ignoreAutoReactionErrorType	= MFRequestErrorType.All;
			yield return this.StartCoroutine( request.StartRequest( "account_addchange", param, MFRequest.ConnectionMode.Normal));
			
			string title	= string.Empty;
			string message	= string.Empty;
			
			int addchange_regist = 0;
			
			if (request.requestData.errorType == MFRequestErrorType.Non ||
				request.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				if (request.requestData.responseCode == "2000")
				{//Success Load
					Dictionary<string, object> dic = request.requestData.data.ToSimpleDictionary();
					Debug.Log("account_addchange:" + dic["addchange_regist"].ToString());
					addchange_regist = dic["addchange_regist"].ToInt();
					
					Indicator.Stop();
					
					this.OpenFinishAccountAddChangePopup(addchange_regist, oldMailID, newMailID, password);
					
					yield break;
				}
				else
				{
					title	= "エラー";
					try
					{
						{
							if (!string.IsNullOrEmpty( request.requestData.errorMessage))
							{
								message	= string.Format( "{0}\n\n（エラーコード：{1}）", request.requestData.errorMessage, request.requestData.responseCode.code);
							}
							else
							{
								message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
							}
						}
					}
					catch (System.NullReferenceException)
					{
						message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
					}
				}
			}
			else
			{
				title	= "エラー";
				message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
			}
			
			Indicator.Stop();
			var tbp	= TwoButtonPopup.Create();
			tbp.SetTexts( title, message);
			tbp.SetMessSizeWidth(360);
			tbp.SetButtonRight( "閉じる");
			if (request.requestData.responseCode == "5200" || request.requestData.responseCode == "5204")
			{
				tbp.SetButtonLeft( "再送信", () => {StartCoroutine( this.SendAccountAddChange( arr));});
			}
    	}

		/// <summary>
		/// Requests a password reset for one ID and passes passreset_regist to
		/// OpenFinishAccountPassResetPopup. A resend is offered only for "5200" and "5203".
		/// </summary>
		public IEnumerator SendAccountPassReset(string handoverCode)
    	{
			// パスワードのリセット申請
			
			Indicator.Show( 30.0f);
			
			Debug.Log("nmpid_old:" + handoverCode);

			string	param	= string.Empty;
			param	+= string.Format( "&handover_id={0}", System.Uri.EscapeDataString(handoverCode)); // ナイトメアID
			
			var	request	= MFRequest.AttachRequest( this.gameObject);
			request.ignoreAutoReactionErrorType	= MFRequestErrorType.All;
			yield return this.StartCoroutine( request.StartRequest( "account_passreset", param, MFRequest.ConnectionMode.Normal));
			
			string title	= string.Empty;
			string message	= string.Empty;
			
			int passreset_regist = 0;
			
			if (request.requestData.errorType == MFRequestErrorType.Non ||
				request.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				if (request.requestData.responseCode == "2000")
				{//Success Load
					Dictionary<string, object> dic = request.requestData.data.ToSimpleDictionary();
					Debug.Log("account_regist:" + dic["passreset_regist"].ToString());
					passreset_regist = dic["passreset_regist"].ToInt();
					
					Indicator.Stop();
					
					this.OpenFinishAccountPassResetPopup(passreset_regist, handoverCode);
					
					yield break;
				}
				else
				{
					title	= "エラー";
					try
					{
						{
							if (!string.IsNullOrEmpty( request.requestData.errorMessage))
							{
								message	= string.Format( "{0}\n\n（エラーコード：{1}）", request.requestData.errorMessage, request.requestData.responseCode.code);
							}
							else
							{
								message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
							}
						}
					}
					catch (System.NullReferenceException)
					{
						message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
					}
				}
			}
			else
			{
				title	= "エラー";
				message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
			}
			
			Indicator.Stop();
			var tbp	= TwoButtonPopup.Create();
			tbp.SetTexts( title, message);
			tbp.SetMessSizeWidth(360);
			tbp.SetButtonRight( "閉じる");
			if (request.requestData.responseCode == "5200" || request.requestData.responseCode == "5203")
			{
				tbp.SetButtonLeft( "再送信", () => {StartCoroutine( this.SendAccountPassReset( handoverCode));});
			}
    	}

    	/// <summary>
    	/// Links this device's game data to the given ID. It uses the same forced status check and
    	/// restore step as the handover coroutines, then sends "account_linkset". On "2000" the
    	/// result goes to OpenFinishAccountLinkset. Failures offer "to title", plus a resend only
    	/// for "5200".
    	/// </summary>
    	public IEnumerator SendAccountLinkset( string address)
    	{
			// 端末とゲームデータのIDを紐付ける申請
    		this.isHandovering	= true;

			Indicator.Show( 30.0f);

			// MemberAuth実行
			if (this.dataManager.systemSaveData.UserID != 0)
			{
				// MemberAuth実行
				var	apiStatus	= this.gameObject.AddComponent<APICallForceMainStatus>();
				yield return this.StartCoroutine( apiStatus.Call());

				Indicator.Stop();

				if ( apiStatus.responseType != APICallForceMainStatus.ResponseType.Registed)
				{
					this.isHandovering	= false;
					this.MemberError();
					yield break;
				}

				yield return this.StartCoroutine( this.RestoreData() );
			}
			
			Indicator.Show( 30.0f);
			
			string	param	= string.Empty;
			param	+= string.Format( "&nmp_id={0}", System.Uri.EscapeDataString(address)); // ナイトメアID(nmpid)
			
			var	request	= MFRequest.AttachRequest( this.gameObject);
			request.ignoreAutoReactionErrorType	= MFRequestErrorType.All;
			yield return this.StartCoroutine( request.StartRequest( "account_linkset", param, MFRequest.ConnectionMode.Normal));
			
			string title	= string.Empty;
			string message	= string.Empty;
			
			int account_linkset = 0;
			
			if (request.requestData.errorType == MFRequestErrorType.Non ||
				request.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				if (request.requestData.responseCode == "2000")
				{//Success Load
					Dictionary<string, object> dic = request.requestData.data.ToSimpleDictionary();
					Debug.Log("account_linkset:" + dic["account_linkset"].ToString());
					account_linkset = dic["account_linkset"].ToInt();
					
					Indicator.Stop();
	
					this.isHandovering	= false;
					
					// isHandovering is cleared before the finish popup, so the touch button is
					// usable again while the popup is shown.
					this.OpenFinishAccountLinkset(account_linkset, address);

					yield break;
				}
				else
				{
					title	= "エラー";
					try
					{
						{
							if (!string.IsNullOrEmpty( request.requestData.errorMessage))
							{
								message	= string.Format( "{0}\n\n（エラーコード：{1}）", request.requestData.errorMessage, request.requestData.responseCode.code);
							}
							else
							{
								message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
							}
						}
					}
					catch (System.NullReferenceException)
					{
						message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
					}
				}
			}
			else
			{
				title	= "エラー";
				message	= "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
			}

			this.isHandovering	= false;
			Indicator.Stop();

	        TwoButtonPopup	tbp = TwoButtonPopup.Create();
	        tbp.SetTexts( title, message);
	        tbp.SetButtonRight( "タイトルへ", () => {SceneChange("Title", FadeType.Normal);});
			if (request.requestData.responseCode == "5200")
			{
				tbp.SetButtonLeft( "再送信", () => {StartCoroutine(SendAccountLinkset( address));});
			}
		}

		/// <summary>
		/// Result 0 means the mail was sent: the first-check flag is set, and "yes" reloads Title.
		/// Results 1, 2 and any other value show a failure message, and "yes" reopens the
		/// registration popup.
		/// </summary>
		private void OpenFinishAccountRegistPopup(int registRes, string nmpid, string password)
		{
			string title = string.Empty;
			string mess = string.Empty;

			switch(registRes)
			{
				case 0:
					title = "メールを送信しました";
					mess = "[321400]メールを送信しました。\n届いたメールから、\nナイトメアIDの登録確認を行ってください\n\n[FF0000]※確認するまではナイトメアIDの登録は完了していませんので、ご注意ください[-]";
					var dataMng		= DataManager.GetDataManager();
					var systemSD	= dataMng.systemSaveData;
					// With the first-check flag set, Login no longer opens the first-time input
					// popup.
					systemSD.SetNmpIDFirstCheckFlg(true);	// ナイトメアIDの確認フラグ
					break;
				case 1:
					title = "メールアドレスが存在します";
					mess = "[321400]入力されたアドレスはすでに登録されているため、登録する事ができません。";
					break;
				case 2:
					title = "メールの送信に失敗しました";
					mess = "[321400]メールの送信に失敗しました。\nもう一度やり直してください。";
					break;
				default:
					title = "メールの送信に失敗しました";
					mess = "[321400]メールの送信に失敗しました。\nもう一度やり直してください。";
					break;
			}

			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts(title, mess);
			popup.SetMessColor(255,255,255,255);
			popup.SetMessSizeWidth(360);
			popup.SetPivot(UIWidget.Pivot.Left);
			popup.SetButtonLeft("はい", () =>
			{
				if(registRes == 0)	// 登録確認
				{
					SceneChange("Title", FadeType.Normal);
				}
				else
				{
					OpenMailIDRegistPopup(nmpid, password);
				}
			});
		}
		/// <summary>
		/// Result 0 reloads Title after "yes". Every other value, including 3 and 4, which share
		/// the same text, reopens the change popup filled with the same old ID, new ID and
		/// password.
		/// </summary>
		public void OpenFinishAccountAddChangePopup(int addchangeRet, string oldMailID, string newMailID, string password)
		{	
			string title = string.Empty;
			string mess = string.Empty;

			switch(addchangeRet)
			{
				case 0:	// 完了
					title = "メールを送信しました";
					mess = "[321400]メールを送信しました。\n届いたメールから、メールアドレスの変更を完了して下さい。\n\n[FF0000]※まだメールアドレスは変更されておりませんのでご注意下さい。[-]";
					break;
				case 1:
					title = "メールアドレスが見つかりません";
					mess = "[321400]入力されたアドレスは登録されていません。入力内容をご確認のうえ、もう一度申請をしてください。";
					break;
				case 2:
					title = "メールアドレスが見つかりません";
					mess = "[321400]入力されたアドレスもしくはパスワードに不備があります。入力内容をご確認のうえ、もう一度申請をしてください。";
					break;
				case 3:
					title = "メールアドレスが存在します";
					mess = "[321400]入力されたアドレスはすでに登録されているため、登録する事ができません。";
					break;
				case 4:
					title = "メールアドレスが存在します";
					mess = "[321400]入力されたアドレスはすでに登録されているため、登録する事ができません。";
					break;
				case 5:
					title = "メールの送信に失敗しました";
					mess = "[321400]メールの送信に失敗しました。\nもう一度やり直してください。";
					break;
				case 10:
					title = "メールの送信に失敗しました";
					mess = "[321400]入力されたアドレスはパスワード変更中です。\nパスワード変更を完了するか、パスワード変更申請から24時間経過後、もう一度申請をしてください。";
					break;
				case 11:
					title = "メールの送信に失敗しました";
					mess = "[321400]入力されたアドレスはアドレス変更中です。\nアドレス変更を完了する、もしくはアドレス変更申請から24時間経過後、もう一度申請をしてください。";
					break;
				default:
					title = "メールの送信に失敗しました";
					mess = "[321400]メールの送信に失敗しました。\nもう一度やり直してください。";
					break;
			}

			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts(title, mess);
			popup.SetMessColor(255,255,255,255);
			popup.SetMessSizeWidth(360);
			popup.SetPivot(UIWidget.Pivot.Left);
			popup.SetButtonLeft("はい", () =>
			{
				if(addchangeRet == 0)
				{
					SceneChange("Title", FadeType.Normal);
				}
				else
				{
					OpenMailIDAddChangePopup(oldMailID, newMailID, password);
				}
			});
		}

		/// <summary>
		/// Result 0 reloads Title after "yes"; any other result reopens the reissue popup for the
		/// same ID.
		/// </summary>
		public void OpenFinishAccountPassResetPopup(int passresetRet, string nmpid)
		{	
			string title = string.Empty;
			string mess = string.Empty;
			
			switch(passresetRet)
			{
				case 0:	// 完了
					title = "メールを送信しました";
					mess = "[321400]メールを送信しました。\n届いたメールから、パスワードの変更を行って下さい。";
					break;
				case 1:
					title = "メールアドレスが見つかりません";
					mess = "[321400]入力されたアドレスは登録されていません。入力内容をご確認のうえ、もう一度申請をしてください。";
					break;
				case 2:
					title = "メールの送信に失敗しました";
					mess = "[321400]メールの送信に失敗しました。\nもう一度やり直してください。";
					break;
				case 3:
					title = "メールの送信に失敗しました";
					mess = "[321400]入力されたアドレスはアドレス変更中です。\nアドレス変更を完了する、もしくはアドレス変更申請から24時間経過後、もう一度申請をしてください。";
					break;
				case 4:
					title = "メールの送信に失敗しました";
					mess = "[321400]入力されたアドレスはパスワード変更中です。\nパスワード変更を完了するか、パスワード変更申請から24時間経過後、もう一度申請をしてください。";
					break;
				default:
					title = "メールの送信に失敗しました";
					mess = "[321400]メールの送信に失敗しました。\nもう一度やり直してください。";
					break;
			}

			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts(title, mess);
			popup.SetMessColor(255,255,255,255);
			popup.SetMessSizeWidth(360);
			popup.SetPivot(UIWidget.Pivot.Left);
			popup.SetButtonLeft("はい", () =>
			{
				if(passresetRet == 0)
				{
					SceneChange("Title", FadeType.Normal);
				}
				else
				{
					OpenMailIDPassReissuePopup(nmpid);
				}
			});
		}

		/// <summary>
		/// Result 0 sets the registration, link-display and first-check flags and clears the unlink
		/// flag. Both success and failure go back to Title when "yes" is pressed.
		/// </summary>
		private void OpenFinishAccountLinkset(int accountlinksetRet, string nmpid)
		{
			string title = string.Empty;
			string mess = string.Empty;
			
			if(accountlinksetRet == 0)
			{
				title = "登録しました";
				mess = string.Format("[321400]このスマホのゲームデータを、ナイトメアID({0})に登録しました。", nmpid);

				var dataMng		= DataManager.GetDataManager();
				var systemSD	= dataMng.systemSaveData;
				systemSD.SetNmpIDRegistFlg(true);
				systemSD.SetNmpIDLinkDispFlg(true);
				systemSD.SetNmpIDUnlinkFlg(false);	// 解除フラグ
				systemSD.SetNmpIDFirstCheckFlg(true);	// ナイトメアIDの確認フラグ
			}
			else
			{
				title = "登録に失敗しました";
				mess = "[321400]通信状態の良い場所でもう一度操作をしてください。";
			}

			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts(title, mess);
			popup.SetMessColor(255,255,255,255);
			popup.SetMessSizeWidth(360);
			popup.SetPivot(UIWidget.Pivot.Left);
			popup.SetButtonLeft("はい", () =>
			{
				SceneChange("Title", FadeType.Normal);
			});
		}

    	/// <summary>
    	/// Loads news first, then checks the member status and registers a new user on NoRegist,
    	/// and finally runs the quiet account check. A stop-app request ends the coroutine before
    	/// any of the later steps. A failed news request only skips the text update, and the member
    	/// check still runs.
    	/// </summary>
    	private IEnumerator GetNews()
    	{
			// Records the current time in system save data before the request.
			this.dataManager.systemSaveData.SetNowTimeForForceGoTitle();
			var	request	= MFRequest.AttachRequest( this.gameObject);
			request.ignoreAutoReactionErrorType	= MFRequestErrorType.All;
			yield return this.StartCoroutine( request.StartRequest( "main_news", string.Empty, MFRequest.ConnectionMode.Normal));    		
			// Only logged; execution continues, and the success branch below reads data again.
			if( request.requestData.data == null)
			{
				DeviceConsole.Log( "req.requestData.data == null");
			}

			if( request.requestData.needStopApp == true)
			{
				// アプリの強制終了を要求された。
				yield break;
			}

			this.isGotNews	= true;
			
			if (request.requestData.errorType == MFRequestErrorType.Non ||
				request.requestData.errorType == MFRequestErrorType.ResourceVersion)
			{
				string text		= string.Empty;
				var	list		= request.requestData.data.ToSimpleDictionary();
				if (list != null && list.Count > 0)
				{
					foreach (object obj in list.Values)
					{
						Dictionary<string, object> dic	= obj.ToSimpleDictionary();

						// Each entry becomes "[first four/next two/next two characters]subject", a
						// newline, the message, and a blank line. For example, "abcdefgh" gives
						// "[abcd/ef/gh]". A release_time shorter than 8 characters makes Substring
						// throw.
						string date			= dic["release_time"].ToString();
						text				+= "[" + date.Substring(0,4) + "/" + date.Substring(4,2) + "/" + date.Substring(6,2) + "]";
						text				+= dic["subject"].ToString();
						text				+= "\n";
						text				+= dic["message"]			+ "\n";
						text				+= "\n";
						
						// The URL is overwritten by each entry that has one, so the last such
						// entry wins.
						if(dic.ContainsKey("url"))
						{
							url			= dic["url"].ToString();
						}
					}
				}
				else
				{
					text				= string.Empty;
				}

				// An empty or missing list still calls SetLogText with empty text, which clears
				// the label.
				SetLogText(text,24);
			}
			
			// Update shows the indicator while the member check and registration run.
			this.connencting   	= true;
			APICallFirstMainStatus	api = gameObject.AddComponent<APICallFirstMainStatus>();
			yield return StartCoroutine(api.Call());
			DeviceConsole.Log("MemberCheck");

			if (api.responseType == APICallFirstMainStatus.ResponseType.Registed)
			{
				DeviceConsole.Log("APICallFirstMainStatus.ResponseType.Registed");
			}
			else if( api.responseType == APICallFirstMainStatus.ResponseType.NoRegist )
			{
				// The device has no account, so local parameters are reset before registering a
				// new one.
				dataManager.DeleteParameters();
				dataManager.initParameters();
				APICallUserRegist	api2 = gameObject.AddComponent<APICallUserRegist>();
				yield return StartCoroutine(api2.Call());

				if (api2.isRegisted)
				{
					DeviceConsole.Log("api2.isRegisted");
				}
				else
				{
					DeviceConsole.Log("!= api2.isRegisted");
				}
			}

			this.connencting   = false;
			// Quiet mode only refreshes the registration flag, but result cases 1 to 6 can still
			// open a popup.
			StartCoroutine( this.SendAccountExistCheck(false));
		}

		/// <summary>
		/// Sizes the news label by counting newline characters: height equals the count times the
		/// font size. For example, two entries of one line each give 6 newlines, so at size 24 the
		/// height is 144.
		/// </summary>
		public void SetLogText(string Text, int fontSize)
		{
			int	i;
			int	enter = 0;
			for(i=0;i<Text.Length;i++)
			{
				if(Text.Substring(i,1).CompareTo("\n")==0)
				{
					enter++;
				}
			}
			NewsText.fontSize = fontSize;
			NewsText.text= Text;
			NewsText.height = enter*NewsText.fontSize;
			// Starts invisible; Update copies the title panel's alpha onto the label every frame,
			// so the news fades in with the title.
			NewsText.alpha = 0.0f;
			// The collider on the parent lets the news area receive touches, which reach
			// OnNewsClick.
			NGUITools.AddWidgetCollider(NewsText.transform.parent.gameObject);
		}
		
		public void FinishApplication()
		{
			Application.Quit();
		}
		
		public void HandOverGuide()
		{
			// Opens the guide only when the connection check succeeds.
			if (CommonManager.TryConnect() == false)
			{
				return;
			}
			
			Application.OpenURL(DataManager.URL_UserGuideHandover);
		}
		
		public void OnClickContents()
		{
			// Opens a fixed contents page in the external browser.
			Application.OpenURL("http://app.example/nightmare_oz/contents.php");
		}
		
		/// <summary>
		/// Each frame, handles the back key, syncs the news alpha, recomputes touch-button
		/// visibility and toggles the indicator on changes to connencting.
		/// </summary>
		private void Update()
		{
			if ( InputHelper.IsBackKey( true))
			{
				QuitApplication();
			}

			this.NewsText.alpha = this.TitleParts.alpha;
			
			// Re-enabled every frame and then hidden again if needed, so the button follows the
			// lock and handover flags without any explicit restore.
			this.TouchButton.SetActive( true);
			if ( this.dataManager.systemSaveData.HandoverLock || this.isHandovering)
			{
				this.TouchButton.SetActive( false);
			}

			// Acts only when the value changes, so Indicator.Show and Stop are not called every
			// frame.
			if ( this.connencting == false && this.lastConnecting == true)
			{
				Indicator.Stop();
			}
			if ( this.connencting == true && this.lastConnecting == false)
			{
				Indicator.Show( 30.0f);
			}
			this.lastConnecting  =  connencting;
		}
		
		private void OnDestroy()
		{
			// Also called directly by TopMenu and NetworkErrorBody so the indicator stops before a
			// scene change.
			Indicator.Stop();
		}
		
		/// <summary>
		/// Ends the intro at once. Firing the stored tween's onFinished releases Start's wait,
		/// tweenSkip jumps the other tweens, the title is forced to full opacity, and removing
		/// TweenAlpha stops it from fading the title again. The skip control is destroyed, so this
		/// runs through it only once.
		/// </summary>
		public void DemoSkip()
		{
			if (this.finishCheckTween)
			{
				EventDelegate.Execute(this.finishCheckTween.onFinished);
			}

			tweenSkip(DemoObject);
			TitleParts.alpha = 1.0f;
			Destroy(TitleParts.GetComponent<TweenAlpha>());
			
			Destroy(Skipper);
		}
		
		/// <summary>
		/// Handles only enabled tweens shorter than 60 seconds. Once-style tweens are disabled and
		/// sampled at their end state, and their message callback is sent. Other styles restart
		/// from the beginning with no delay, so they keep playing.
		/// </summary>
		private void tweenSkip(GameObject root)
		{
			UITweener[] uiTweens = root.GetComponentsInChildren<UITweener>();
			foreach (UITweener uiTween in uiTweens)
			{
				if (uiTween.enabled && (uiTween.duration < 60))
				{
					if (uiTween.style == UITweener.Style.Once)
					{
						uiTween.enabled = false;
						uiTween.Sample(1.0f, true);
						if (uiTween.eventReceiver != null && !string.IsNullOrEmpty(uiTween.callWhenFinished))
						{
							uiTween.eventReceiver.SendMessage(uiTween.callWhenFinished, uiTween, SendMessageOptions.DontRequireReceiver);
						}
					}
					else
					{
						uiTween.delay = 0.0f;
						uiTween.ResetToBeginning();
					}
				}
			}
		}
		
		/// <summary>
		/// Chooses the next scene. With initialized save data: online with the minimum data set
		/// goes to GameMainWait, and anything else goes to TopMenu. Without it: online with the
		/// current chapter downloaded goes to GameMain; online without it goes to DataDL with
		/// SceneFrom set to GameMain; offline goes to TopMenu.
		/// </summary>
		public void TopMenu()
		{
			// 引き継ぎ処理中にトップ画面に進めないように
			if (dataManager.systemSaveData.HandoverLock || this.isHandovering)
			{
				return;
			}
			
			// 指タッチガードが掛かっている間ゲームタッチを中止
			if (dataManager.canDoAfterTouch() == false)
			{
				return;
			}
			
			// Stops the indicator before the scene changes.
			OnDestroy();
			
			bool	isOnline	= CommonManager.IsNetworkConnection();
			
			if(dataManager.autoSaveData.isInitialized())
			{
				if(isOnline && BackDL.haveMinimunDataSet())
				{
					SceneChange("GameMainWait", FadeType.Normal);
				}
				else
				{
					SceneChange("TopMenu", FadeType.Normal);
				}
			}
			else
			{
				//オンラインならデータDL後
				if(isOnline)
				{
					if(!BackDL.hasChapter(dataManager.autoSaveData.Chapter))
					{
						dataManager.nextSceneParam["SceneFrom"] = "GameMain";
						SceneChange("DataDL", FadeType.Normal);
					}
					else
					{
						SceneChange("GameMain", FadeType.Normal);
					}
				}
				else
				{
					SceneChange("TopMenu", FadeType.Normal);
				}
			}
		}
		
		public void OnGoDebugMode()
		{
		}
		
		/// <summary>
		/// ニュース項目がタッチされた。
		/// </summary>
		public void OnNewsClick()
		{
			// A news tap opens the link only after the title is fully visible; during the fade it
			// skips the intro instead.
			if ( this.TitleParts.alpha == 1.0f)
			{
				if ( this.url != string.Empty)
				{
					Application.OpenURL( this.url);
				}
			}
			else
			{
				DemoSkip();
			}
		}
		
		public void Dummy()
		{
		}

    	public void NetworkError()
    	{
    		TwoButtonPopup TW = TwoButtonPopup.Create();
			TW.SetTexts("エラー", "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください");
			// OK leads to NetworkErrorBody, which reloads the Title scene.
			TW.SetButtonRight("ＯＫ", () => {NetworkErrorBody();});
		}

    	public void NetworkErrorBody()
    	{
			this.OnDestroy();
    		SceneChange("Title", FadeType.Normal_Now);
    	}

        /// <summary>
        /// Does nothing until the terms are accepted. With the first-check flag set, it logs in
        /// directly if the link-display flag is set, or otherwise runs the account check in Login
        /// mode first. Without the first-check flag, it opens the first-time input popup.
        /// </summary>
        public void Login()
    	{
			if (this.checkTerms == false)
			{
				return;
			}


			DataManager	dataMng = DataManager.GetDataManager();
			SystemSaveData systemSD	= dataMng.systemSaveData;

			//nmpidのポップアップ表示チェック
			if (systemSD.IsNmpIDFirstCheck == true)
			{
				// 引き継ぎID表示ポップアップの表示可否チェック
				if(systemSD.IsNmpIDLinkDisp == true)
				{
					this.connencting   = true;
					StartCoroutine(this.LoginInternal());
				}
				else
				{
					StartCoroutine(this.SendAccountExistCheck(true, "Login"));
				}
			}
			else
			{
				this.OpenHandOverInputFirstPopup();
			}
    	}

        /// <summary>
        /// Waits one frame, then checks the member status. Registed and ResourceVersionError go
        /// straight to TopMenu. NoRegist wipes local data and registers, then goes to TopMenu or
        /// NetworkError. Any other result goes to TopMenu if a user ID is saved, or to NetworkError
        /// otherwise. connencting is cleared only in the NoRegist and fallback branches.
        /// </summary>
        public IEnumerator LoginInternal()
    	{
			yield return null;
    		APICallFirstMainStatus	api = gameObject.AddComponent<APICallFirstMainStatus>();
    		yield return StartCoroutine(api.Call());
			DeviceConsole.Log("LoginInternal");

			if (api.responseType == APICallFirstMainStatus.ResponseType.Registed)
			{
				DeviceConsole.Log("APICallFirstMainStatus.ResponseType.Registed");
				TopMenu();
			}
			else if( api.responseType == APICallFirstMainStatus.ResponseType.NoRegist )
			{
				dataManager.DeleteParameters();
				dataManager.initParameters();
    			APICallUserRegist	api2 = gameObject.AddComponent<APICallUserRegist>();
	    		yield return StartCoroutine(api2.Call());

				if (api2.isRegisted)
				{
					DeviceConsole.Log("api2.isRegisted");
	    			TopMenu();
				}
				else
				{
					DeviceConsole.Log("!= api2.isRegisted");
	    			NetworkError();
				}
          		connencting   = false;
			}
			else if (api.responseType == APICallFirstMainStatus.ResponseType.ResourceVersionError)
			{
				DeviceConsole.Log("APICallFirstMainStatus.ResponseType.ResourceVersionError");
				TopMenu();
			}
			else
			{
				DeviceConsole.Log("Network Error or other SystemNetworkError");
				// A saved user ID lets the player continue offline instead of being sent back to
				// the title.
				if (dataManager.systemSaveData.UserID != 0)
				{
					DeviceConsole.Log("exist user:go TopMenu");
					TopMenu();
				}
				else
				{
					DeviceConsole.Log("go Title");
					NetworkError();
				}
          		connencting   = false;
			}
		}

		/// <summary>
		/// Shows the quit confirmation at most once at a time. The flag is set while the popup is
		/// open, and only "no" clears it; "yes" quits the application.
		/// </summary>
		private void QuitApplication()
		{
			if(this.showQuitConfirm == true)
			{
				return;
			}
			this.showQuitConfirm = true;
			Debug.Log("<color=yellow>QuitApplication()</color>");
            TwoButtonPopup TW = TwoButtonPopup.Create();
            TW.SetTexts("終了確認", "『オズの国の歩き方』を\n終了します。\n\nよろしいですか？");
            TW.SetButtonLeft("はい", () => { Application.Quit(); });
			TW.SetButtonRight("いいえ", () => {this.showQuitConfirm = false;});
		}
	}
}
