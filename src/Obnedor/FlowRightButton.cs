/*
 * Right-column flow-chart node for an additional episode with two jump targets: the episode itself
 * and a nearby point in the main story. SetParameter stores both targets, then picks the node's
 * look from whether the whole main scenario has been read and how many of its flags are set.
 * OnJumpChapter applies the same checks in order, feature unlocked, scenario complete, then flags,
 * and uses the near target while no flag is set.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnedor;

namespace Obnedor {
public class FlowRightButton : FlowObject {

	[SerializeField]	private	UILabel			Title;
	[SerializeField]	private	GameObject		EnableButton;
	[SerializeField]	private	GameObject		DisableButton;
	[SerializeField]	private	GameObject		AuraButton;
	[SerializeField]	private	GameObject		AuraLine;
	[SerializeField]	private	GameObject		LockKey;
	[SerializeField]	private	GameObject		DropIcon;
	
	[SerializeField]	private	GameObject		ColliderBoxD;
	[SerializeField]	private	GameObject		ColliderBoxL;
	[SerializeField]	private	GameObject		ColliderBoxR;
	[SerializeField]	private	GameObject		ColliderBoxU;

	private	string		JumpFile = string.Empty;
	private	int			JumpPage = -1;
	private	int			JumpChapter = -1;
	private	int			JumpParagraph = -1;
	/// <summary>
	/// Target used instead of the episode's own one while none of the node's flags is set.
	/// </summary>
	private	string		JumpNearFile = string.Empty;
	private	int			JumpNearPage = -1;
	private	int			JumpNearChapter = -1;
	private	int			JumpNearParagraph = -1;
	/// <summary>
	/// -1 while the main scenario is incomplete, otherwise the count of set flags.
	/// </summary>
	private	int			iOpened = -1;
	private	int			iOverlap;

	private	string		JumpTitle = string.Empty;
	
	private string noReadMess = string.Empty;

	public override void OnAwake() {
	}
	
	public override int SetParameter(object prm, int y) {

		Dictionary<string, object>		dic		= prm.ToSimpleDictionary();

		// These keys, and flag and title below, are read with the indexer and must be present.
		JumpChapter				= dic["chapter"].ToInt();
		JumpParagraph			= dic["paragraph"].ToInt();
		JumpFile				= dic["filename"].ToString();
		JumpPage				= dic["page"].ToInt();
		JumpNearChapter			= dic["nearchapter"].ToInt();
		JumpNearParagraph		= dic["nearparagraph"].ToInt();
		JumpNearFile			= dic["nearfilename"].ToString();
		JumpNearPage			= dic["nearpage"].ToInt();
		iOverlap				= dic["overlap"].ToInt();

		// 本編クリアしてない場合
		if (!dataManager.isCompleteAllScenarioRead()) {
			// An incomplete scenario shows the lock key and skips flag counting.
			iOpened				= -1;
			EnableButton.SetActive(false);
			DisableButton.SetActive(true);
			AuraButton.SetActive(false);
			AuraLine.SetActive(false);
			LockKey.SetActive(true);
			DropIcon.SetActive(false);
		} else {

			iOpened				= getFlagExistsNum(dic["flag"]);
			// No flag set shows the disabled button with aura, aura line and drop icon; any set
			// flag shows only the enabled button.
			if (iOpened == 0) {
				EnableButton.SetActive(false);
				DisableButton.SetActive(true);
				AuraButton.SetActive(true);
				AuraLine.SetActive(true);
				LockKey.SetActive(false);
				DropIcon.SetActive(true);
			} else {
				EnableButton.SetActive(true);
				DisableButton.SetActive(false);
				AuraButton.SetActive(false);
				AuraLine.SetActive(false);
				LockKey.SetActive(false);
				DropIcon.SetActive(false);

			}
		}

		// Unlike FlowLeftButton, the title is shown in every state.
		JumpTitle				= dic["title"].ToString();
		Title.text				= JumpTitle;
		
		// Overlapping nodes sit 10 units lower, e.g. y 196 becomes 186.
		if(iOverlap == 1)
		{
			transform.localPosition	= new Vector3(483f, y-10, 0f);
			DropIcon.transform.localPosition	= new Vector3(
				DropIcon.transform.localPosition.x,
				DropIcon.transform.localPosition.y,
				DropIcon.transform.localPosition.z
			);
		}
		else
		{
			transform.localPosition	= new Vector3(483f, y, 0f);
			DropIcon.transform.localPosition	= new Vector3(
				DropIcon.transform.localPosition.x,
				DropIcon.transform.localPosition.y,
				DropIcon.transform.localPosition.z
			);
		}
		
		gameObject.SetActive(true);
		return PartsHeight;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public	void OnJumpChapter() {
		
		TwoButtonPopup		popup	= TwoButtonPopup.CreateLeft();
		if (!dataManager.limiterItems.OpenChapterStart) 
		{
			popup.SetTexts("[FFB400]！[-] 確認 [FFB400]！","[321400]フローチャートによるシナリオジャンプを利用するには、[0000ff]クリスタルによる解放[321400]が必要です。\n\nクリスタルルームから[0000ff]シナリオジャンプ機能[321400]を解放してください。");
			popup.SetButtonLeft("ＯＫ", delegate { return; });
		}
		else
		{
			// 本編クリアしてない場合
			if (!dataManager.isCompleteAllScenarioRead()) {
				// Checked before iOpened, so the -1 stored for an incomplete scenario never
				// reaches the flag branch.
				popup.SetTexts("[FFB400]！[-] 確認 [FFB400]！","[321400]追加エピソードを読むには、本編のクリアが必要です。\n\nまずは本編をお楽しみください。");
				popup.SetButtonLeft("ＯＫ", delegate { return; });
			} else {
				// Unread episodes jump to the near target rather than the episode itself.
				if(iOpened == 0) {
					popup.SetTexts("〜エピソードリンク　ジャンプ〜", "[321400]本編の[0000ff]リンク地点より数ページ前[321400]へジャンプします。\n\nリンク発生地点にきたら、メッセージに従ってエピソードへ進んでください。\n（初回のみポップアップが出ます）\n\nジャンプしますか？\n\n[ff0000]＊オートセーブデータは上書きされます");
					popup.SetButtonLeft("決定", delegate {ParagraphJumpPopup.JumpParagraph(JumpNearChapter, JumpNearParagraph, JumpNearFile, JumpNearPage);});
					popup.SetButtonRight("キャンセル", delegate {return;});
				} else {
					string s;
					
					// Below chapter 9 the chapter and paragraph text is used, otherwise the
					// episode text with the title.
					if (JumpChapter < 9) {
						s = string.Format("[0000ff]第{0}章-{1}:「{2}」\n[321400]へジャンプします。\nよろしいですか？\n\n[ff0000]＊オートセーブデータは上書きされます。", JumpChapter, JumpParagraph, JumpTitle);
					} else {
						s = string.Format("[0000ff]Episode:「{0}」\n[321400]へジャンプします。\nよろしいですか？\n\n[ff0000]＊オートセーブデータは上書きされます。", JumpTitle);
					}
					
					popup.SetTexts("〜フローチャートジャンプ〜", s);
					popup.SetButtonLeft("決定", delegate {ParagraphJumpPopup.JumpParagraph(JumpChapter, JumpParagraph, JumpFile, JumpPage);});
					popup.SetButtonRight("キャンセル", delegate {return;});
				}
			}
		}
	}

	/// <summary>
	/// Switches off the four collider objects; CollidersOn switches them back on.
	/// </summary>
	public override void CollidersOff() {
		ColliderBoxD.SetActive(false);
		ColliderBoxL.SetActive(false);
		ColliderBoxR.SetActive(false);
		ColliderBoxU.SetActive(false);
	}
	
	public override void CollidersOn() {
		ColliderBoxD.SetActive(true);
		ColliderBoxL.SetActive(true);
		ColliderBoxR.SetActive(true);
		ColliderBoxU.SetActive(true);
	}
}

}
