/*
 * Shows one episode entry as a list row and runs the popups behind its buttons. SetParameter
 * stores the entry's title, jump target and crystal cost in fields, shows one of the slot variants
 * and places the row. OnLock, OnNormal and OnNoLink later read those fields to build their popups,
 * and each first checks OpenChapterStart. Spending crystals goes through ChangeCrystal2Episode,
 * which updates the limiter items before the jump is offered.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnedor;

namespace Obnedor {
public class EpisodeSlot : MonoBehaviour {
	/// <summary>
	/// SetParameter returns this as the row's height; it is taller than the FlowObject part height
	/// of 98.
	/// </summary>
	public	const int		PartsHeight = 110;

	[SerializeField]	private	GameObject		Slot_Locked;
	[SerializeField]	private	GameObject		Slot_Normal;
	[SerializeField]	private	GameObject		Slot_NoLink;
	[SerializeField]	private	GameObject		Slot_NoLinkDrop;

	[SerializeField]	private	UILabel[]		Caption;


	private	DataManager		_dataManager = null;
	/// <summary>
	/// Resolved on first use through DataManager.GetDataManager and cached; the setter lets another
	/// instance be assigned.
	/// </summary>
	private DataManager	dataManager {
	    get {
	        if (_dataManager == null) {
	            _dataManager = DataManager.GetDataManager();
	        }
	        return _dataManager;
	    }
	    set { _dataManager = value; }
	}

	private	string		title;
	private	int			jumpChapter;
	private	int			jumpParagraph;
	private	string		jumpFilename = string.Empty;
	private	int			jumpPage;

	/// <summary>
	/// Crystal cost of the episode; stays -1 unless the data carries openCrystal, and OnNoLink
	/// treats zero or less as no cost.
	/// </summary>
	private	int			openCrystal = -1;
	private	bool		bEventEpisode;
	private	int			openFlag = 0;

	public	int	SetParameter(object dic, int y) {
		bool	flag;
		// Stays true only when a flag section exists and none of its flags is set in the game
		// data, which selects the locked slot.
		flag = true;
		Slot_Locked.SetActive (false);
		Slot_NoLink.SetActive (false);
		Slot_Normal.SetActive (false);
		Slot_NoLinkDrop.SetActive(false);

		// These keys are read with the dictionary indexer, so each must be present or a
		// KeyNotFoundException is thrown.
		Dictionary<string, object>	data		= dic.ToSimpleDictionary();
		title							= data["title"].ToString();
		jumpChapter						= data["chapter"].ToString().ToInt();
		jumpParagraph					= data["paragraph"].ToString().ToInt();
		jumpFilename					= data["filename"].ToString();
		jumpPage						= data["page"].ToString().ToInt();

		if (data.ContainsKey("flag")) {
			Dictionary<string, object>	sectionFlags = data["flag"].ToSimpleDictionary();			
			// Example: flags {x, y} with y already set clear the lock; an empty section leaves it
			// locked.
			foreach (string s in sectionFlags.Values) {
				if (dataManager.gameRootData.Flags.ContainsKey(s)) {
					flag = false;
				}
			}
		} else {
			flag = false;
		}
		if (data.ContainsKey("openCrystal")) {
			openCrystal = data["openCrystal"].ToString().ToInt();
			if (data.ContainsKey("openFlag")) {
				openFlag = data["openFlag"].ToString().ToInt();
			}
			// Read after openFlag, so episodeID wins when both keys are present.
			if (data.ContainsKey("episodeID")) {
				openFlag = data["episodeID"].ToString().ToInt();
			}

			// Entries with a crystal cost use the no-link slot whatever the lock flag says; the
			// drop marker is added only while the cost is positive and the episode is not yet
			// unlocked.
			Slot_NoLink.SetActive(true);
			if (openCrystal > 0 && (!dataManager.limiterItems.isEpisode (openFlag))) {
				Slot_NoLinkDrop.SetActive(true);
			}
		}
		else if ( flag ) {
			Slot_Locked.SetActive(true);
		} else {
			Slot_Normal.SetActive(true);
		}

		foreach (UILabel label in Caption) {
			label.text = data["title"].ToString();
		}

		transform.localPosition	= new Vector3(0f, y, 0f);
		gameObject.SetActive(true);
		return PartsHeight;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Only shows information and never jumps: the text differs by whether the scenario-jump
	/// feature is open.
	/// </summary>
	public	void OnLock() {
		TwoButtonPopup		popup	= TwoButtonPopup.CreateLeft();
		if (!dataManager.limiterItems.OpenChapterStart)
		{
			popup.SetTexts("[FFB400]！[-] 確認 [FFB400]！","[321400]リストによるシナリオジャンプを利用するには、[0000ff]クリスタルによる開放[321400]が必要です\n\nクリスタルルームから[0000ff]シナリオジャンプ機能[321400]を開放して下さい。");
			popup.SetButtonLeft("ＯＫ", delegate { return; });
		}
		else
		{
			popup.SetTexts("[FFB400]！[-] 確認 [FFB400]！","[321400]追加エピソードを読むには、初回のみ、[FF0080]本編、または、フローチャートからエピソードに進む[-]必要があります。\n\n[0000FF]【金の雫マーク】[-]を頼りに、[0000FF]本編のチャプターリスト[-]から[0000FF]【フローチャート】[-]に入って、確認してみましょう！");
			popup.SetButtonLeft("決定", delegate { return; });
		}
	}
	
	public	void OnNormal() {
		TwoButtonPopup		popup	= TwoButtonPopup.CreateLeft();
		if (!dataManager.limiterItems.OpenChapterStart)
		{
			popup.SetTexts("[FFB400]！[-] 確認 [FFB400]！","[321400]リストによるシナリオジャンプを利用するには、[0000ff]クリスタルによる開放[321400]が必要です\n\nクリスタルルームから[0000ff]シナリオジャンプ機能[321400]を開放して下さい。");
			popup.SetButtonLeft("ＯＫ", delegate { return; });
		}
		else
		{
			string s;
			// Chapters below 9 show chapter and paragraph numbers; 9 and above use the episode
			// wording with the title only.
			if (jumpChapter < 9) {
				s = string.Format("[0000ff]第{0}章-{1}:「{2}」\n[321400]へジャンプします。\nよろしいですか？\n\n[ff0000]＊オートセーブデータは上書きされます。", jumpChapter, jumpParagraph, title);
			} else {
				s = string.Format("[0000ff]Episode:「{0}」\n[321400]へジャンプします。\nよろしいですか？\n\n[ff0000]＊オートセーブデータは上書きされます。", title);
			}

			popup.SetTexts("〜エピソードリンク　ジャンプ〜", s);
			// The jump runs only when the confirm button is pressed, using the field values at
			// that moment.
			popup.SetButtonLeft("決定", delegate {ParagraphJumpPopup.JumpParagraph(jumpChapter, jumpParagraph, jumpFilename, jumpPage);});
			popup.SetButtonRight("キャンセル", delegate {return;});
		}
	}
	
	public	void OnNoLink() {
		TwoButtonPopup		popup	= TwoButtonPopup.CreateLeft();
		if (!dataManager.limiterItems.OpenChapterStart)
		{
			popup.SetTexts("[FFB400]！[-] 確認 [FFB400]！","[321400]リストによるシナリオジャンプを利用するには、[0000ff]クリスタルによる開放[321400]が必要です\n\nクリスタルルームから[0000ff]シナリオジャンプ機能[321400]を開放して下さい。");
			popup.SetButtonLeft("ＯＫ", delegate { return; });
		}
		else
		{
			// No cost, or an episode already unlocked, skips the crystal offer and confirms the
			// jump with an empty first placeholder.
			if (openCrystal <= 0 || (dataManager.limiterItems.isEpisode(openFlag))) {
				string s = string.Format("[321400]{0}[0000ff]＜{1}＞\n\n[321400]追加エピソードへジャンプします。\nよろしいですか？\n\n[ff0000]＊オートセーブデータは上書きされます。", string.Empty, title);
				popup.SetTexts("〜エピソードリンク　ジャンプ〜", s);
				popup.SetButtonLeft("はい", delegate {ParagraphJumpPopup.JumpParagraph(jumpChapter, jumpParagraph, jumpFilename, jumpPage);});
				popup.SetButtonRight("キャンセル", delegate {return;});
			} else {
				string s = string.Format("[321400]このエピソードを読むには、クリスタルが＜{0}＞個必要です。\n\nクリスタルを使って、追加エピソードを読みますか？", openCrystal.ToString());
				popup.SetTexts("〜エピソードリンク　ジャンプ〜", s);
				popup.SetButtonLeft("はい", ChangeCrystal2Episode);
				popup.SetButtonRight("キャンセル", delegate {return;});
			}
		}
	}

	private	void ChangeCrystal2Episode() {
		TwoButtonPopup		popup	= TwoButtonPopup.CreateLeft();
		// Example: 5 crystals and a cost of 3 leave 2; crystals are deducted before the episode is
		// marked and queued, then the drop marker is hidden.
		if (dataManager.limiterItems.CrystalNum >= openCrystal) {
			dataManager.limiterItems.AddCrystalNum(-openCrystal);
			dataManager.limiterItems.SetEpisode(openFlag);
			dataManager.CreateEpisodeQueue(openFlag);

			Slot_NoLinkDrop.SetActive(false);

			// Same template as OnNoLink, but the first placeholder carries an unlock notice.
			string s = string.Format(
				"[321400]{0}[0000ff]＜{1}＞\n\n[321400]追加エピソードへジャンプします。\nよろしいですか？\n\n[ff0000]＊オートセーブデータは上書きされます。",
				"エピソードを解放しました。\n\n"
				, title);
			popup.SetTexts("〜エピソードリンク　ジャンプ〜" , s);
			popup.SetButtonLeft("はい", delegate {ParagraphJumpPopup.JumpParagraph(jumpChapter, jumpParagraph, jumpFilename, jumpPage);});
			popup.SetButtonRight("キャンセル", delegate {return;});
		} else {
			// Too few crystals changes nothing and only shows a notice.
			popup.SetTexts("〜エピソードリンク　ジャンプ〜", "[321400]エピソード解放に必要な数のクリスタルを持っていません。");
			popup.SetButtonLeft("ＯＫ", delegate { return; });
		}
	}
}

}
