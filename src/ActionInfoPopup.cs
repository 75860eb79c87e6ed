/*
 * Gives the info popup two actions. The report button shows an error popup if the save data says
 * today's report is already posted; otherwise it opens ActionReportPopup and passes on the
 * callback object. The guide button opens the user-guide URL only after CommonManager.TryConnect
 * succeeds.
 */
using System;
using UnityEngine;
using Obnedor;

public class ActionInfoPopup : MonoBehaviour
{
	private CommonManager commonManager;
	private DataManager dataManager;
	private GameObject SendMessage2GameObject;

	// 初期化
	void Start()
	{
		dataManager = DataManager.GetDataManager();
		commonManager = CommonManager.GetInstance();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// ボタン押下により送信するオブジェクト
	/// </summary>
	/// <param name="obj">Object.</param>
	public void SetCallbackObject(GameObject obj)
	{
		// SetCallbackObject must run before OnClickKusanone. If it does not, the report popup is
		// handed a null target.
		SendMessage2GameObject = obj;
	}

	/// <summary>
	/// 草野根報告ボタン押下
	/// </summary>
	public void OnClickKusanone()
	{
		if(dataManager.systemSaveData.isPostedKusanoneReport())
		{
			// 当日使用済みはポップアップ
			string title = "エラー";
			string message = "本日の投稿は完了しています";
			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts(title, message);
			popup.SetButtonLeft("ＯＫ",() => {});
		}
		else
		{
			// 草野根報告
			GameObject go = ObnedorTools.CreateFromResourcePrefabInParent ("Prefabs/Popup/ActionReportPopup", commonManager.popupRoot);
			ActionReportPopup sc = go.GetComponent<ActionReportPopup> ();
			sc.SetCallbackObject(SendMessage2GameObject);
		}
	}
	
	/// <summary>
	/// 草野根ガイドボタン押下
	/// </summary>
	public void OnClickGuide()
	{
		if(CommonManager.TryConnect())
        {
			Application.OpenURL(DataManager.URL_UserGuideKusanone);
        }
	}
}
