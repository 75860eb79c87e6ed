/*
 * Left-column flow-chart node that can jump to a scenario point. SetParameter reads the node
 * dictionary, switches on the connector lines named in its link string, stores the jump target and
 * counts how many of its flags are set. That count decides whether the node looks enabled and, in
 * OnJumpChapter, whether an unread notice or a jump confirmation is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnedor;

namespace Obnedor {
public class FlowLeftButton : FlowObject {

	[SerializeField]	private	UILabel			Title;
	[SerializeField]	private	GameObject		LineU;
	[SerializeField]	private	GameObject		LineL;
	[SerializeField]	private	GameObject		LineR;
	[SerializeField]	private	GameObject		LineD;
	[SerializeField]	private	GameObject		EnableButton;
	[SerializeField]	private	GameObject		DisableButton;

	[SerializeField]	private	GameObject		ColliderBoxD;
	[SerializeField]	private	GameObject		ColliderBoxL;
	[SerializeField]	private	GameObject		ColliderBoxR;
	[SerializeField]	private	GameObject		ColliderBoxU;

	private	string		JumpFile = string.Empty;
	private	int			JumpPage = -1;
	private	int			JumpChapter = -1;
	private	int			JumpParagraph = -1;
	/// <summary>
	/// Count of this node's flags found set; zero marks the node as unread, -1 means SetParameter
	/// has not run.
	/// </summary>
	private	int			iOpened = -1;
	private	int			iOverlap;

	private	string		JumpTitle = string.Empty;
	
	private string noReadMess = string.Empty;


	public override void OnAwake() {
	}
	
	public override int SetParameter(object prm, int y) {
		Dictionary<string, object>		dic		= prm.ToSimpleDictionary();
		
		// Read with the indexer, so overlap, chapter, paragraph, filename, page and flag must be
		// present; link and noread are optional.
		iOverlap				= dic["overlap"].ToInt();
		if (dic.ContainsKey("link")) {
			string			link	= dic["link"].ToString();
			// Each letter enables one line, e.g. link "UR" turns on LineU and LineR; this method
			// only switches lines on.
			if (link.IndexOf("U") >= 0) {
				LineU.SetActive(true);
			}
			if (link.IndexOf("L") >= 0) {
				LineL.SetActive(true);
			}
			if (link.IndexOf("R") >= 0) {
				LineR.SetActive(true);
			}
			if (link.IndexOf("D") >= 0) {
				LineD.SetActive(true);
			}
		}
		
		JumpChapter				= dic["chapter"].ToInt();
		JumpParagraph			= dic["paragraph"].ToInt();
		JumpFile				= dic["filename"].ToString();
		JumpPage				= dic["page"].ToInt();
		if(dic.ContainsKey("noread")) noReadMess = dic["noread"].ToString ();
		iOpened					= getFlagExistsNum(dic["flag"]);
		
		// Unread nodes show the nontitle text and leave JumpTitle empty; title is read only when
		// at least one flag is set.
		if(iOpened == 0)
		{
			Title.text			= dic["nontitle"].ToString();
			EnableButton.SetActive(false);
			DisableButton.SetActive(true);
		} else {
			JumpTitle			= dic["title"].ToString();
			Title.text			= JumpTitle;
			EnableButton.SetActive(true);
			DisableButton.SetActive(false);
		}
		
		transform.localPosition	= new Vector3(0f, y, 0f);
		gameObject.SetActive(true);
		// Overlapping nodes move the right connector to a fixed offset.
		if(iOverlap == 1)
		{
			LineR.transform.localPosition	= new Vector3(220, 10, 0);
		}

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
			// Unread nodes cannot jump; the optional noread text is inserted into the notice.
			if(iOpened == 0) {
				string s = string.Format("[321400]シナリオ未読のため、現在このポイントへは直接ジャンプできません。\n{0}\n\n[ff0000]＊一度読めば、以降は直接ジャンプできるようになります。",noReadMess);
				popup.SetTexts("[FFB400]！[-] 確認 [FFB400]！",s);
				popup.SetButtonLeft("ＯＫ", delegate { return; });
			} else {
				string s;
				
				// Below chapter 9 the chapter and paragraph text is used, otherwise the episode
				// text with the title.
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


	/// <summary>
	/// Switches off all four collider objects; CollidersOn switches them back on.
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
