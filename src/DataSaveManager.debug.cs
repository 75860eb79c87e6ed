/*
 * Debug screen that edits the loaded save data directly. It can set or remove named flags, move
 * the top chapter and auto-save position, call SetCompleteAllScenarioRead, and rewind the
 * save-data version before rerunning conversion. It can also toggle the all-episode flag through a
 * server request. Every handler works on the DataManager fetched in Start, so Start must run
 * before any button is used. Most handlers call WriteSaveData and then updateInfo, so the labels
 * show what was just stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Obnedor;

public class DebugModeFlowJumpManager : Obnedor.SceneBase
{
    Obnedor.DataManager dataManager;

    [SerializeField]
    private UILabel SaveDataVer;
    [SerializeField]
    private UILabel InSaveDataVer;
	[SerializeField]
	private UILabel ClearFlg;
	[SerializeField]
	private UILabel SetFlagName;
	[SerializeField]
	private UILabel ClearFlagName;
	[SerializeField]
	private UILabel MaxChapter;
	[SerializeField]
	private UILabel ChangeChapter;
	[SerializeField]
	private UILabel ChangeParagraph;
    [SerializeField]
    private UILabel EPFlgText;
    

    /// <summary>
    /// 起動時
    /// </summary>
    private IEnumerator Start()
    {
		// Fetched before updateInfo, which reads it; every button handler also uses this field, so
		// none should run before Start.
		dataManager = Obnedor.DataManager.GetDataManager();
		updateInfo();

		yield return StartCoroutine(FadeIn());
    }

    /// <summary>
    /// 毎フレーム呼び出される
    /// </summary>
    void Update()
    {
    }

	/// <summary>
	/// ボタン押下処理：ゲームデータバージョンの変更
	/// </summary>
	public IEnumerator OnClickChangeSaveDataVer()
	{
		// The version is set and written before ConvertSaveDataVersions starts, so the conversion
		// sees version 1 together with whatever flags and chapter were set on this screen.
		dataManager.gameRootData.NowSaveDataVersion = 1;
		dataManager.WriteSaveData();
		yield return StartCoroutine(dataManager.ConvertSaveDataVersions());
	}

	/// <summary>
	/// ボタン押下処理：フラグのセット
	/// </summary>
	public void OnClickChangeFlag()
	{
		string name = SetFlagName.text;
		// The indexer adds the flag or overwrites an existing value with "1", so pressing twice
		// with the same name still leaves one entry.
		dataManager.gameRootData.Flags[name] = "1";
		dataManager.WriteSaveData();
		updateInfo();
	}

	/// <summary>
	/// ボタン押下処理：フラグの削除
	/// </summary>
	public void OnClickChangeFlagClear()
	{
		string name = ClearFlagName.text;
		dataManager.gameRootData.Flags.Remove(name);
		dataManager.WriteSaveData();
		updateInfo();
	}

	/// <summary>
	/// ボタン押下処理：チャプター情報の変更
	/// </summary>
	public IEnumerator OnClickChangeChapter()
	{
        Obnedor.DeviceConsole.Log("-----OnClickChangeChapter:" + ChangeChapter.text + " :" + ChangeParagraph.text);

        // Both fields are parsed with ObnedorTools.ToInt and go unchecked into DebugSetTopChapter
        // and the auto-save position.
        int chapter = ObnedorTools.ToInt(ChangeChapter.text);
		int paragraph = ObnedorTools.ToInt(ChangeParagraph.text);
		dataManager.gameRootData.DebugSetTopChapter(chapter, paragraph);

		// Example: chapter 3 and paragraph 2 give "cp3/cp3-201.txt", because the paragraph number
		// is followed by a literal "01".
		String filename = "cp" + chapter + "/cp" + chapter + "-" + paragraph + "01.txt";
		String lasttext = "はじめから";
		String datetext = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
		// The auto-save's own flag dictionary is passed back in, not the root flags edited by the
		// flag buttons.
		Dictionary<String, String> flags = dataManager.autoSaveData.Flags;
		dataManager.autoSaveData.setSavePosition(chapter, paragraph, filename, 0, lasttext, datetext, flags);

		// Flow-chart flags are rebuilt from the new save position before writing, so the file
		// written next already contains them.
		yield return StartCoroutine(dataManager.makeFlowChartFlagFromSaveData());

		dataManager.WriteSaveData();
		showMessage("チャプター情報を更新しました");
		updateInfo();
	}

	/// <summary>
	/// ボタン押下処理：クリアフラグのセット
	/// </summary>
	public void OnClickChangeClear()
	{
		dataManager.SetCompleteAllScenarioRead();
		updateInfo();
	}

    /// <summary>
	/// ボタン押下処理：EPフラグ切替
	/// </summary>
	public IEnumerator OnClickEPFlg()
	{
		String param = String.Empty;

		// The request asks for the opposite of the current local state, so each press toggles it;
		// the local value changes only when SetDataFromAPIResult applies the server's reply.
		Boolean epflg = !dataManager.limiterItems.OpenAllEpisode;

		param += String.Format("&episode={0}", epflg ? "1" : "0");

		if (param.Equals(String.Empty))
		{
			yield break;
		}

		// デバッグ用
		MFRequest request = MFRequest.AttachRequest(gameObject);
		yield return StartCoroutine(request.StartRequest("debug_status", param, MFRequest.ConnectionMode.Normal));

		// The response data is flattened into a dictionary and wrapped in APIUserDataResult before
		// it is applied locally.
		Dictionary<String, object> dic = ObnedorTools.ToSimpleDictionary(request.requestData.data);
		APIUserDataResult userdata = new APIUserDataResult(dic);

		yield return StartCoroutine(dataManager.SetDataFromAPIResult(userdata));

		dataManager.WriteSaveData();
		updateInfo();
		String title = "メッセージ";
		String message = "サーバーのデータを更新しました";
		TwoButtonPopup pop = TwoButtonPopup.Create();
		pop.SetTexts(title, message);
		pop.SetButtonLeft("ＯＫ");
	}	

    /// <summary>
    /// ボタン押下処理：もどる
    /// </summary>
    public void OnClickReturn()
    {
        SceneChange("DebugMode", FadeType.Now_Now);
    }

	/// <summary>
	/// UI更新処理
	/// </summary>
	private void updateInfo()
	{
		SaveDataVer.text = "以下でセットした、フラグ、チャプターでセーブデータのバージョンアップを行います";
		ClearFlg.text = dataManager.isCompleteAllScenarioRead() ? "クリア状況:クリア済み" : "クリア状況:未クリア";
		MaxChapter.text = "TopChapter:" + dataManager.gameRootData.TopChapter + "-" + dataManager.gameRootData.TopParagraph;
        EPFlgText.text = dataManager.limiterItems.OpenAllEpisode ? "開放済" : "未開放";
	}

	/// <summary>
	/// メッセージダイアログ表示
	/// </summary>
	private void showMessage(string message)
	{
		String title = "メッセージ";
		TwoButtonPopup pop = TwoButtonPopup.Create();
		pop.SetTexts(title, message);
		pop.SetButtonLeft("ＯＫ");
	}
}
