/*
 * Shows the shared error popups for every MFRequest by subscribing to its static OnError and
 * OnReactionByResponse events in Awake and removing both in OnDestroy. OnError handles transport,
 * version and maintenance error types, while OnReaction handles server response codes and skips
 * transport failures. Most popups send the player back to the Splash scene. The maintenance popup
 * is tracked through showMainte, resumeMainte and resumeMainteWindow, so it appears once and is
 * closed when the app resumes from pause.
 */
using UnityEngine;
using Obnedor;

public class DefaultErrorManager : MonoBehaviour
{
  private CommonManager commonManager;
  private DataManager dataManager;

  /// <summary>
  /// showMainte blocks a second maintenance popup, and resumeMainte marks that one is open and must
  /// be closed on resume.
  /// </summary>
  private bool showMainte = false;
  private bool resumeMainte = false;
	private TwoButtonPopup resumeMainteWindow;
  /// <summary>
  /// Kept so that the maintenance check button can show the server's text again with a marker
  /// added.
  /// </summary>
  private string maintenanceErrMessage = string.Empty;

  private void Awake()
  {
    MFRequest.OnError += OnError;
    MFRequest.OnReactionByResponse += OnReaction;

    commonManager = CommonManager.GetInstance();
    dataManager = DataManager.GetDataManager();
  }
	
  private void OnDestroy()
  {
    // The events are static, so without this a destroyed instance would stay subscribed and keep
    // receiving callbacks.
    MFRequest.OnError -= OnError;
    MFRequest.OnReactionByResponse -= OnReaction;
  }

  private void OnError(MFRequest request)
  {
    DeviceConsole.Log("Default ErrorManager OnError");
    {
      // The switch matches single values, so a combined flag value reaches no case and shows
      // nothing.
      switch (request.requestData.errorType)
      {
        case MFRequestErrorType.Http:
        case MFRequestErrorType.SunServer:
        case MFRequestErrorType.InvalidJSON:
        case MFRequestErrorType.NotConnect:
          {// エラーポップアップを出して、スプラッシュに戻る
						TwoButtonPopup win = TwoButtonPopup.Create();
						win.SetTexts("エラー", "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください");
						win.SetButtonLeft("ＯＫ", ToSplash);
          }
          break;

        case MFRequestErrorType.AppVersion:
          {// エラーポップアップ制御：OKで@APP_DLへ
						TwoButtonPopup win = TwoButtonPopup.Create();
						win.SetTexts("お知らせ", "新しいバージョンの\nアプリがあります\nアプリをバージョンアップ\nしてください。");
						win.SetButtonLeft("ＯＫ", ToAppDL);
          }
          break;

        case MFRequestErrorType.ResourceVersion:
          {
            //セーブスロットデータベース表示への対応として追加されたリソースバージョンエラーは、
            //この場合は、ダイアログ表示を行わず何もしない。
            //最初からやり直しますかのダイアログが移動したスプラッシュにて表示されるため。
          }
          break;

            case MFRequestErrorType.Maintenance:
              {// エラーポップアップ制御：OKで@Splash
                // Once a popup has been shown, later maintenance errors show nothing until
                // ToMaintenanceInfo or a resume clears showMainte.
                if (showMainte)
                {// 起動後初めてのアラートを制御
                }
                else
                {
                  showMainte = true;
                  resumeMainte = true;
                  TwoButtonPopup alert = TwoButtonPopup.Create();
                  resumeMainteWindow = alert;
                  // An empty server message falls back to the fixed maintenance text and leaves
                  // maintenanceErrMessage unchanged.
                  if (request.requestData.errorMessage.Length > 0)
                  {
                    maintenanceErrMessage = request.requestData.errorMessage;
                    alert.SetTexts("お知らせ", request.requestData.errorMessage);
                  }
                  else
                  {
                    alert.SetTexts("お知らせ", "ただいま\nサーバーメンテナンス中\nです。\nしばらくお待ちください。");
                  }
                  alert.SetButtonMainte("詳細はこちら", ToMaintenanceInfo, ToMaintenanceCheck);
                }
              }
              break;
      }
    }
    DeviceConsole.Log("Default ErrorManager OnError out");
  }

  private void OnReaction(MFRequest request)
  {
    DeviceConsole.Log("Default ErrorManager OnReaction");
    // Transport error types return here, before any response code is checked.
    if (request.requestData.errorType == MFRequestErrorType.Http || request.requestData.errorType == MFRequestErrorType.SunServer || request.requestData.errorType == MFRequestErrorType.NotConnect || request.requestData.errorType == MFRequestErrorType.InvalidJSON)
    {
      DeviceConsole.Log("Default ErrorManager OnReaction no response");
      return;
    }
    
    // Response codes are compared as strings. The first group shows the server's message, each
    // 41xx code shows fixed text, all of them return to Splash on OK, and any other code shows
    // nothing.
    if (request.requestData.responseCode == "5000" || request.requestData.responseCode == "5001" || request.requestData.responseCode == "5102" || request.requestData.responseCode == "5104")
    { // 不正ユーザー
      {// エラーポップアップ制御：OKで画面遷移、スプラッシュへ
        TwoButtonPopup win = TwoButtonPopup.Create();
        win.SetTexts("お知らせ", request.requestData.errorMessage);
        win.SetButtonLeft("ＯＫ", ToSplash);
      }
    }
    else if(request.requestData.responseCode == "4110")
    {
      {// エラーポップアップ制御：OKで画面遷移、スプラッシュへ
        TwoButtonPopup win = TwoButtonPopup.Create();
        win.SetTexts("お知らせ", "セーブデータに不一致が\n発生しました。\n\n少し前の正しい状態に戻しました。");
        win.SetButtonLeft("ＯＫ", ToSplash);
      }
    }
    else if (request.requestData.responseCode == "4111")
    {
      { // エラーポップアップ制御：OKで画面遷移、スプラッシュへ
        TwoButtonPopup win = TwoButtonPopup.Create();
        win.SetTexts("お知らせ", "セーブデータに不一致が\n発生しました。\n\n少し前の正しい状態に戻しました。");
        win.SetButtonLeft("ＯＫ", ToSplash);
      }
    }
    else if (request.requestData.responseCode == "4114")
    {
      { // エラーポップアップ制御：OKで画面遷移、スプラッシュへ
        TwoButtonPopup win = TwoButtonPopup.Create();
        win.SetTexts("お知らせ", "セーブデータに不一致が\n発生しました。\n\n少し前の正しい状態に戻しました。");
        win.SetButtonLeft("ＯＫ", ToSplash);
      }
    }
    else if (request.requestData.responseCode == "4115")
    {
      { // エラーポップアップ制御：OKで画面遷移、スプラッシュへ
        TwoButtonPopup win = TwoButtonPopup.Create();
        win.SetTexts("お知らせ", "ゲームデータの送信に\n失敗しました\n\n一度タイトルに戻ります。");
        win.SetButtonLeft("ＯＫ", ToSplash);
      }
    }
    else if (request.requestData.responseCode == "4116")
    {
      { // エラーポップアップ制御：OKで画面遷移、スプラッシュへ
        TwoButtonPopup win = TwoButtonPopup.Create();
        win.SetTexts("お知らせ", "セーブデータに不一致が\n発生しました。\n\n少し前の正しい状態に戻しました。");
        win.SetButtonLeft("ＯＫ", ToSplash);
      }
    }
    else if (request.requestData.responseCode == "2000")
    { // データがない。
    }

    DeviceConsole.Log("Default ErrorManager OnReaction out ");
  }

  // スリープ復帰時に、メンテナンス表示中であればウィンドウを閉じてスプラッシュに戻る。
  private void OnApplicationPause(bool pause)
  {
    // On resume, when pause is false and a maintenance popup is open, both flags are cleared, the
    // popup is closed and the scene returns to Splash. Pausing does nothing.
    if(!pause){
      if (resumeMainte)
      {
        showMainte = false;
        resumeMainte = false;
		    resumeMainteWindow.CloseWindow();
        ToSplash();
      }
    }
  }
#region アラートウィンドウのボタンアクション
  /// <summary>
  /// スプラッシュへ遷移
  /// </summary>
  private void ToSplash()
  {
    // Scene changes go through the first SceneBase found, and nothing happens when none is found.
    SceneBase scene = ObnedorTools.FindObject<SceneBase>();
    if (scene != null)
    {
      scene.SceneChange("Splash", FadeType.Now_Now);
    }
  }

  private void ToDataDL()
  {
    SceneBase scene = ObnedorTools.FindObject<SceneBase>();
    if (scene != null)
    {
      scene.SceneChange("DataDL", FadeType.Normal);
    }
  }

  /// <summary>
  /// AppStoreへ遷移
  /// </summary>
  private void ToAppDL()
  {
    Application.OpenURL("http://app.example/game/store.php");
  }

  /// <summary>
  /// ブラウザを開いてスプラッシュに戻る
  /// </summary>
  private void ToMaintenanceInfo()
  {
    // Clearing both flags lets a later maintenance error show a new popup and stops the resume
    // handler from closing this one.
    showMainte = false;
    resumeMainte = false;
    Application.OpenURL(DataManager.URL_MaintenanceInfo);
    ToSplash();
  }

  /// <summary>
  /// メンテナンスモードにして、表示中のメッセージを更新する
  /// </summary>
  private void ToMaintenanceCheck()
  {
    // Unlike the info button, this keeps showMainte set, so no new maintenance popup appears, and
    // a nonempty stored message is shown again with a star appended.
    dataManager.setMaintenanceMode(true);
   // Splashへは戻らない方式で文言の追加メッセージモードにする。
    if(maintenanceErrMessage.Length>0 && resumeMainteWindow!=null){
			resumeMainteWindow.SetTexts("お知らせ", maintenanceErrMessage + "★");
    }

	}
#endregion
}
