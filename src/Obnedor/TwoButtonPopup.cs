/*
 * Runs an NGUI modal with a title, a message and up to two buttons, created from a Resources
 * prefab under CommonManager's popupRoot. ButtonNum is a bit set kept by SetButtonLeft and
 * SetButtonRight. When exactly one bit is set, Start and every Update centre both button roots
 * horizontally. Update waits for the window's open animation, then either runs a custom per-frame
 * hook or maps the back key to a close-then-callback handler, which defers the button's callback
 * until the close animation ends. In the maintenance layout, four corner buttons run a callback
 * only after a fixed press sequence.
 */
namespace Obnedor
{
		using UnityEngine;

		public class TwoButtonPopup : MonoBehaviour
		{
				private const string PrefabPath = "Prefabs/Popup/TwoButtonPopup";

				//-------- inner class---------
				[System.Serializable]
				public class ButtonInformation
				{
						//内部データ
						public GameObject RootObject = null;
						public UILabel Text = null;
						/// <summary>
						/// Null marks a hidden button. The close handlers clear it after running
						/// it, so it fires at most once through them.
						/// </summary>
						public System.Action CallBack = null;
				}



				//------ exported Inspector
				[SerializeField] private UILabel Title;
				[SerializeField] private UILabel Mess;
				[SerializeField] private ButtonInformation LeftButton;
				[SerializeField] private ButtonInformation RightButton;

				[SerializeField] private ButtonInformation UpLeftButton;
				[SerializeField] private ButtonInformation UpRightButton;
				[SerializeField] private ButtonInformation DownLeftButton;
				[SerializeField] private ButtonInformation DownRightButton;
				/// <summary>
				/// Progress counters for the corner-button press sequence checked in the four
				/// corner handlers.
				/// </summary>
				private int UpLeftCnt = 0;
				private int UpRightCnt = 0;
				private int DownLeftCnt = 0;
				/// <summary>
				/// Bit 0 is set while the left button has a callback, bit 1 for the right. So 3
				/// means both, and 1 or 2 means a single button.
				/// </summary>
				private int ButtonNum = 0;



				//------- internal instance
				private UIWindow window = null;
				/// <summary>
				/// Set by CloseWindow; Start and Update call window.Close while it is true.
				/// </summary>
				private bool forceClose = false;
				/// <summary>
				/// When set, it replaces the back-key handling in Update for as long as it is
				/// non-null.
				/// </summary>
				private System.Action<TwoButtonPopup> OnUpdate = null;

				// オープンの後で自動ＯＫを呼び出すときのフラグ
				private bool openFinish = false;


				//--- バックキーで自動的に閉じるかどうか
				bool autoEscapeCheck = true;				

				//-------------------------------
				// unity func
				void Awake ()
				{
						window = GetComponent<UIWindow> ();
						// Update ignores all input until this fires, so a back key pressed during
						// the open animation is lost.
						window.onOpenFinish += (GameObject obj) => { openFinish = true; };

						UpLeftCnt = 0;
						UpRightCnt = 0;
						DownLeftCnt = 0;
				}

				void Start ()
				{
						if (forceClose)
								window.Close ();
						// With a single button, each root is moved to x=0 so the visible one sits
						// centred; y and z are kept.
						if (ButtonNum == 1 || ButtonNum == 2) {
								Vector3 buttonpos = LeftButton.RootObject.transform.localPosition;
								LeftButton.RootObject.transform.localPosition = new Vector3 (0.0f, buttonpos.y, buttonpos.z);
								buttonpos = RightButton.RootObject.transform.localPosition;
								RightButton.RootObject.transform.localPosition = new Vector3 (0.0f, buttonpos.y, buttonpos.z);
						}
				}


				void Update ()
				{
						// Nothing below runs before the open animation finishes, including the
						// forced close and centring.
						if (!openFinish)
								return;

						if (OnUpdate != null)
								OnUpdate (this);  // 直接 OnUpdate をいじりたくないので。。。
						else if (autoEscapeCheck && InputHelper.IsBackKey (false)) {

								bool yon = false;
								bool itsuka = false;

								// With one button, back triggers that button's close handler, left
								// taking precedence. With two buttons, back acts only if the right
								// button's label is exactly キャンセル or いいえ, so other labels make
								// back do nothing.
								if (ButtonNum == 1 || ButtonNum == 2) { // 単一
										if (LeftButton.CallBack != null)
												yon = true;
										else if (RightButton.CallBack != null)
												itsuka = true;

								} else { // デフォルト２つ
										if (RightButton.CallBack != null &&
												(RightButton.Text.text.Equals ("キャンセル") || RightButton.Text.text.Equals ("いいえ"))) {
												itsuka = true;
										}
								}

								// In the single-button branch only one flag can be set. In the
								// two-button branch only itsuka can be set.
								if (yon == true && itsuka == false)
										OnCloseAndLeftButton ();
								else if (itsuka == true)
										OnCloseAndRightButton ();
						}

						// Repeats Start's close and centring each frame, so buttons set after
						// Start are still centred.
						if (forceClose)
								window.Close ();

						if (ButtonNum == 1 || ButtonNum == 2) {
								Vector3 buttonpos = LeftButton.RootObject.transform.localPosition;
								LeftButton.RootObject.transform.localPosition = new Vector3 (0.0f, buttonpos.y, buttonpos.z);
								buttonpos = RightButton.RootObject.transform.localPosition;
								RightButton.RootObject.transform.localPosition = new Vector3 (0.0f, buttonpos.y, buttonpos.z);
						}
				}

				//-------------------------------
				// function

				/// <summary>
				/// お知らせのテキストセットする
				/// </summary>
				/// <param name="title">Title.</param>
				/// <param name="mess">Mess.</param>
				public void SetTexts (string title, string mess)
				{
						SetTexts (title, mess, false);
				}

				public void SetTexts (string title, string mess, bool bWhiteText)
				{
						Title.text = title;

						// 文字色変更
						if (bWhiteText) {
								// The three-argument Color leaves alpha at 1, so only the text
								// colour changes.
								Mess.color = new UnityEngine.Color (1.0f, 1.0f, 1.0f);
						}

						Mess.text = mess;

				}
				public void SetPivot (UIWidget.Pivot pivot)
				{
						Mess.pivot = pivot;
				}


				//文字色の変更
				public void SetMessColor (int r, int g, int b)
				{
						// Channels are 0-255 integers scaled to 0-1; for example 255, 128, 0 gives
						// 1, about 0.502 and 0, with full alpha.
						Mess.color = new UnityEngine.Color (r / 255.0f, g / 255.0f, b / 255.0f, 1.0f);
				}
				public void SetMessColor (int r, int g, int b, int a)
				{
						Mess.color = new UnityEngine.Color (r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
				}

				//メッセージ領域の変更
				public void SetMessSizeWidth (int iwidth)
				{
						Mess.width = iwidth;
				}


				public void SetMessSizeHeight (int iheight)
				{
						Mess.height = iheight;
				}


				//メッセージ領域の変更
				public void SetTitleSizeWidth (int iwidth)
				{
						Title.width = iwidth;
				}





				/// <summary>
				/// 左側のボタンにコールバックやテキストを設定する
				/// </summary>
				/// <param name="callBack">Call back.</param>
				public void SetButtonLeft (string text, System.Action callBack)
				{
						// A null callback hides the button and clears only bit 0. The label text
						// is left as it was.
						if (callBack == null) {
								LeftButton.RootObject.SetActive (false);
								LeftButton.CallBack = callBack;
								ButtonNum &= 0x7FFFFFFE;
								return;
						} 
						LeftButton.RootObject.SetActive (true);
						LeftButton.CallBack = callBack;
						LeftButton.Text.text = text;
						ButtonNum |= 1;
				}

				/// <summary>
				/// An empty callback rather than null, so the button stays visible and counts in
				/// ButtonNum.
				/// </summary>
				public void SetButtonLeft (string text)
				{
						SetButtonLeft (text, () => {
						});
				}
				// メンテ表示の為の設定
								
				public void SetButtonMainte (string text, System.Action callBack, System.Action callBack2)
				{
						// The left button is handled as in SetButtonLeft, and the right-button bit
						// is untouched. A non-null second callback shows the four corner buttons
						// and wires it to the bottom-right one, which runs only after the full
						// press sequence.
						if (callBack == null) {
								LeftButton.RootObject.SetActive (false);
								LeftButton.CallBack = callBack;
								ButtonNum &= 0x7FFFFFFE;
						} else {
								LeftButton.RootObject.SetActive (true);
								LeftButton.CallBack = callBack;
								LeftButton.Text.text = text;
								ButtonNum |= 1;
						}
				
						if (callBack2 != null) {
								UpLeftButton.RootObject.SetActive (true);
								UpRightButton.RootObject.SetActive (true);
								DownLeftButton.RootObject.SetActive (true);
								DownRightButton.RootObject.SetActive (true);
								DownRightButton.CallBack = callBack2;
			
						}
			
				}


				/// <summary>
				/// 右側のボタンにコールバックやテキストを設定する
				/// </summary>
				/// <param name="callBack">Call back.</param>
				public void SetButtonRight (string text, System.Action callBack)
				{
						// Mirror of SetButtonLeft for the right button, clearing or setting bit 1.
						if (callBack == null) {
								RightButton.RootObject.SetActive (false);
								RightButton.CallBack = callBack;
								ButtonNum &= 0x7FFFFFFD;
								return;
						} 
						RightButton.RootObject.SetActive (true);
						RightButton.CallBack = callBack;
						RightButton.Text.text = text;
						ButtonNum |= 2;
				}

				public void SetButtonRight (string text)
				{
						SetButtonRight (text, new System.Action (() => {
						}));
				}

				/// <summary>
				/// 左側のボタン押下時に呼ぶ
				//  ボタンに割り当てることを意図としているため引数なしの関数です
				/// </summary>
				public void OnLeftButton ()
				{
						// Runs the callback but leaves the window open.
						if (LeftButton.CallBack != null) {
								LeftButton.CallBack ();
						}
				}

				/// <summary>
				/// 左側のボタン押下時に呼ぶ
				//  ボタンに割り当てることを意図としているため引数なしの関数です
				/// </summary>
				public void OnCloseAndLeftButton ()
				{
						// The callback is queued on onCloseFinish so it runs after the close
						// animation, then cleared. The window closes even with no callback.
						// Disabling autoEscapeCheck stops a back key during closing from queuing a
						// second callback.
						if (window != null && LeftButton.CallBack != null) {

								window.onCloseFinish += (GameObject go) => {
										LeftButton.CallBack ();
										LeftButton.CallBack = null;
								};
						}

						autoEscapeCheck = false;

						window.Close ();
				}

				/// <summary>
				/// 右側のボタン押下時に呼ぶ
				//  ボタンに割り当てることを意図としているため引数なしの関数です
				/// </summary>
				public void OnRightButton ()
				{
						if (RightButton.CallBack != null) {
								RightButton.CallBack ();
						}
				}

				/// <summary>
				/// 右側のボタン押下時に呼ぶ
				//  ボタンに割り当てることを意図としているため引数なしの関数です
				/// </summary>
				public void OnCloseAndRightButton ()
				{
						if (window != null && RightButton.CallBack != null) {
		
								window.onCloseFinish += (GameObject go) => {
										RightButton.CallBack ();
										RightButton.CallBack = null;
								};
						}

						autoEscapeCheck = false;


						window.Close ();
				}

				/// <summary>
				/// 左上のボタン押下時に呼ぶ
				//  ボタンに割り当てることを意図としているため引数なしの関数です
				/// </summary>
				public void OnUpLeftButton ()
				{
						// Counts with no check, so the sequence needs exactly seven presses here
						// before the first upper-right press.
						UpLeftCnt++;
						global::Debug.Log ("[TwoButtonPopup]:OnUpLeftButton " + "a:" + UpLeftCnt);
				}

				/// <summary>
				/// 右上のボタン押下時に呼ぶ
				//  ボタンに割り当てることを意図としているため引数なしの関数です
				/// </summary>
				public void OnUpRightButton ()
				{

						// Counts only while the upper-left count is exactly seven; any other state
						// resets both counters.
						if (UpLeftCnt == 7)
								UpRightCnt++;
						else {
								UpLeftCnt = 0;
								UpRightCnt = 0;
						}
						global::Debug.Log ("[TwoButtonPopup]:OnUpLeftButton " + "a:" + UpLeftCnt + " b:" + UpRightCnt);
				}

				/// <summary>
				/// 左下のボタン押下時に呼ぶ
				//  ボタンに割り当てることを意図としているため引数なしの関数です
				/// </summary>
				public void OnDownLeftButton ()
				{
						// Needs exactly seven and five; otherwise all three counters reset.
						if (UpLeftCnt == 7 && UpRightCnt == 5)
								DownLeftCnt++;
						else {
								UpLeftCnt = 0;
								UpRightCnt = 0;
								DownLeftCnt = 0;
						}

						global::Debug.Log ("[TwoButtonPopup]:OnUpLeftButton " + "a:" + UpLeftCnt + " b:" + UpRightCnt + " c:" + DownLeftCnt);
				}

				/// <summary>
				/// 右下のボタン押下時に呼ぶ
				//  ボタンに割り当てることを意図としているため引数なしの関数です
				/// </summary>
				public void OnDownRightButton ()
				{
						// Full sequence: 7 upper-left, 5 upper-right, 8 lower-left, then
						// lower-right runs the callback. An extra press breaks it: an 8th
						// upper-left press makes UpLeftCnt 8, so the next upper-right resets. The
						// counters reset after this press either way.
						if (UpLeftCnt == 7 && UpRightCnt == 5 && DownLeftCnt == 8) {
								if (DownRightButton.CallBack != null) {
										DownRightButton.CallBack ();
								}
						}

						UpLeftCnt = 0;
						UpRightCnt = 0;
						DownLeftCnt = 0;

						global::Debug.Log ("[TwoButtonPopup]:OnUpLeftButton " + "a:" + UpLeftCnt + " b:" + UpRightCnt + " c:" + DownLeftCnt);
				}

				/// <summary>
				/// 更新時に呼ぶものをセット
				/// </summary>
				/// <param name="action">Action.</param>
				public void SetOnUpdate (System.Action<TwoButtonPopup> action)
				{
						// Passing null restores the default back-key handling.
						OnUpdate = action;
				}

				/// <summary>
				/// バックキーで自動的に閉じるかのフラグをセット
				/// </summary>
				/// <param name="flag">If set to <c>true</c> flag.</param>
				public void SetAutoEscapeCheck (bool flag)
				{
						autoEscapeCheck = flag;
				}

				//------------ static func

				public static TwoButtonPopup Create ()
				{
						// Each factory stops the indicator, then instantiates its prefab under
						// CommonManager's popupRoot; the three differ only in prefab path.
						Indicator.Stop ();
						TwoButtonPopup prefab = ObnedorTools.
		CreateFromResourcePrefabInParent<TwoButtonPopup> (PrefabPath,
				CommonManager.GetInstance ().popupRoot);
						return prefab;
				}

				public static TwoButtonPopup CreateMini ()
				{
						Indicator.Stop ();
						TwoButtonPopup prefab = ObnedorTools.
		CreateFromResourcePrefabInParent<TwoButtonPopup> ("Prefabs/Popup/TwoButtonPopupMini",
				CommonManager.GetInstance ().popupRoot);
						return prefab;
				}

				public static TwoButtonPopup CreateLeft ()
				{
						Indicator.Stop ();
						TwoButtonPopup prefab = ObnedorTools.
		CreateFromResourcePrefabInParent<TwoButtonPopup> ("Prefabs/Popup/TwoButtonPopupLeft",
				CommonManager.GetInstance ().popupRoot);
						return prefab;
				}

				public void CloseWindow ()
				{
						// Closing is deferred to the next Start or Update call rather than done
						// here.
						forceClose = true;
				}


				/// <summary>
				// メッセージのピボットを外部から受け取るメソッド
				/// </summary>
				/// <param name="pivot">Pivot.</param>
				public void SetMessagePivot (UIWidget.Pivot pivot)
				{
						Mess.pivot = pivot;
				}

				/// <summary>
				/// 子の ChangeSpriteInGameMain の表示モードを強制的に GameMain にする
				/// </summary>
				public void SetDisplayModeGameMain ()
				{
						// 表示モードを強制的に指定する
						ChangeSpriteInGameMain[] csigms = base.gameObject.GetComponentsInChildren<ChangeSpriteInGameMain> ();
						// GetComponentsInChildren without includeInactive finds only active
						// components, so inactive ones keep their mode.
						foreach (ChangeSpriteInGameMain csigm in csigms) {
								csigm.forceDisplayMode = ChangeSpriteInGameMain.ForceDisplayMode.GameMain;
						}
				}

				public void SetDisplayModeNotGameMain ()
				{
						// 表示モードを強制的に指定する
						ChangeSpriteInGameMain[] csigms = base.gameObject.GetComponentsInChildren<ChangeSpriteInGameMain> ();
						foreach (ChangeSpriteInGameMain csigm in csigms) {
								csigm.forceDisplayMode = ChangeSpriteInGameMain.ForceDisplayMode.NotGameMain;
						}
				}
		}
}
