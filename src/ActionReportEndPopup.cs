/*
 * Shows a report result. Start writes the invited count, the report count, their sum and the rank
 * name into labels, using public fields set by whoever created the popup. OK calls the static
 * ShowThanksPopup. That method walks down from the current rank to find the lowest rank whose
 * popup has not been shown, stopping at the first rank already shown. It then opens the matching
 * thanks popup and records that rank as shown in the save data, so each rank's popup appears once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Obnedor;

/**
 * 応援登録・確認結果ポップアップ
 */
public class ActionReportEndPopup : MonoBehaviour
{
	private CommonManager commonManager;
	private DataManager dataManager;

	public bool isRankUpdate;
	public int updateRankNum;
	public int kusanoneCount;
	public int invitedCount;

	public int kusanoneRank;
	public string kusanoneRankName;

	[SerializeField]
	private UILabel KusanoneRankText;

	[SerializeField]
	private UILabel InviteNumText;	// 気がするボーナス

	[SerializeField]
	private UILabel KusanoneNumText;	// 草野めぼり人数

	[SerializeField]
	private UILabel SumNumText;	// （合計）


	// 初期化
	void Start()
	{
		dataManager = DataManager.GetDataManager();
		commonManager = CommonManager.GetInstance();

		// 気がする
		InviteNumText.text = invitedCount + "";

		// 草野根
		KusanoneNumText.text = kusanoneCount + "";

		// 合計
		SumNumText.text = (invitedCount + kusanoneCount) + "";

		// 草野根の現在の位
		KusanoneRankText.text = "＜"+kusanoneRankName+"＞";
	}

	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// OKボタン押下
	/// </summary>
	public void OnClickOk()
	{
		// 特典表示対象かチェック
		ShowThanksPopup (commonManager, dataManager, kusanoneRank, isRankUpdate, updateRankNum);
	}

	/// <summary>
	/// 達成特典ポップアップ
	/// </summary>
	/// <param name="commonManager">Common manager.</param>
	/// <param name="dataManager">Data manager.</param>
	/// <param name="kusanoneRankMax">Kusanone rank max.</param>
	public static void ShowThanksPopup(
		CommonManager commonManager, 
		DataManager dataManager, 
		int kusanoneRankMax, 
		bool isRankUpdate,
		int updateRankNumMax)
	{
		Debug.Log ("click kusanone rank: " + kusanoneRankMax);
		if( dataManager.systemSaveData.isShowedRankPopup(kusanoneRankMax) == false)
		{	// ランク特典ポップアップ表示

			// Example: at current rank 4 with rank 2 already shown, the loop visits 4 and 3, stops
			// at 2, and popupRank ends at 3. If no rank was shown, it runs down to 1.
			int popupRank = kusanoneRankMax;
			for(int rank=kusanoneRankMax; rank>0; rank--)
			{
				if(dataManager.systemSaveData.isShowedRankPopup(rank))
					break;

				// 表示候補のランク
				popupRank = rank;
			}

			Dictionary<string, System.Object> kusanoneRankData = dataManager.systemSaveData.GetKusanoneRankData (popupRank);
			string rankName = kusanoneRankData["rank_name"] as string;
			// The rank table's min value for popupRank is passed on as updateRankNum.
			int updateRankNum = kusanoneRankData["min"].ToInt();
			
			//達成特典ポップアップ
			if(popupRank > 0 && popupRank < 5 )
			{	// ランク特典(非継続登録メッセージ)
				Debug.Log("show action report thanks popup " + popupRank);
				GameObject go = ObnedorTools.CreateFromResourcePrefabInParent ("Prefabs/Popup/ActionReportThanksPopup", commonManager.popupRoot);
				ActionReportThanksPopup sc = go.GetComponent<ActionReportThanksPopup> ();
				sc.kusanoneRank = popupRank;
				sc.kusanoneRankName = rankName;
				sc.updateRankNum = updateRankNum;
				sc.kusanoneRankMax = kusanoneRankMax; // 本当はもらっている最大の壁紙を表示するかもなので
			}
			else if( popupRank >= 5 )
			{	// ランク達成時
				GameObject go = ObnedorTools.CreateFromResourcePrefabInParent ("Prefabs/Popup/ActionReportThanksAndCongraPopup", commonManager.popupRoot);
				ActionReportThanksAndCongraPopup sc = go.GetComponent<ActionReportThanksAndCongraPopup> ();
				sc.kusanoneRank = popupRank;
				sc.kusanoneRankName = rankName;
				sc.updateRankNum = updateRankNum;
			}
			
			// ローカル保存
			dataManager.systemSaveData.SetShowedRankPopup (popupRank, true);
			// Only popupRank is marked. With ranks 3 and 4 both unshown, this call shows 3 and the
			// next call shows 4. Writing the save data at once keeps the mark.
			dataManager.WriteSaveData ();
		}
		else if(isRankUpdate)
		{
			// When the current rank was already acknowledged, the congratulations popup repeats
			// only on a rank update at rank 6 or higher, using the caller's numbers.
			if(kusanoneRankMax >= 6)
			{	// ランク達成時
				GameObject go = ObnedorTools.CreateFromResourcePrefabInParent ("Prefabs/Popup/ActionReportThanksAndCongraPopup", commonManager.popupRoot);
				ActionReportThanksAndCongraPopup sc = go.GetComponent<ActionReportThanksAndCongraPopup> ();
				sc.kusanoneRank = kusanoneRankMax;
				sc.updateRankNum = updateRankNumMax;
			}
		}
	}
}
