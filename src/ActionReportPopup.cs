/*
 * Reads the report text and the selected count, closes itself, then sends both to the object given
 * to SetCallbackObject. It does this through Unity's SendMessage, calling the method
 * KusanoneReportBody.
 */
using System;
using UnityEngine;
using System.Collections;
using Obnedor;

/// <summary>
/// 応援登録ポップアップ
/// </summary>
public class ActionReportPopup : MonoBehaviour
{
	private CommonManager commonManager;
	private DataManager dataManager;

	[SerializeField]
	private UILabel reportText;

	[SerializeField]
	private UIPopupList reportCount;

	//ボタン押下により送信するオブジェクト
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
	/// 送信ボタンボタン押下
	/// </summary>
	public void OnClickSend()
	{
		string userParam = reportText.text;
		string selectCount = reportCount.value;

		// ポップアップ閉じる
		GetComponent<Obnedor.UIWindow>().Close();
		
		// The receiver gets one ArrayList: index 0 holds the count string and index 1 the free
		// text.
		ArrayList arg = new ArrayList ();
		arg.Add (selectCount);
		arg.Add (userParam);

		// By default Unity's SendMessage requires a receiver, so it logs an error if the target
		// has no KusanoneReportBody method.
		SendMessage2GameObject.SendMessage ("KusanoneReportBody", arg);
	}

	/// <summary>
	/// ボタン押下により送信するオブジェクト
	/// </summary>
	/// <param name="obj">Object.</param>
	public void SetCallbackObject(GameObject obj)
	{
		SendMessage2GameObject = obj;
	}
}
