/*
 * Collects a nickname, a character and an honorific, validates them, and then opens
 * ActionMessageEndPopup with the results before closing itself. The two character tables are
 * parallel: the name shown at index i maps to the enum value at the same index. bButtonOk blocks
 * further OK presses while an error popup is open, and that popup's OK callback sets it back to
 * true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Obnedor;

public class ActionMessageFormPopup : MonoBehaviour
{
	private CommonManager commonManager;
	private DataManager dataManager;

	[SerializeField]
	private UILabel nicknameForm;

	[SerializeField]
	private UIPopupList titleOfHonorList;

	[SerializeField]
	private UIPopupList characterList;

	private bool bButtonOk = true;

	/// <summary>
	/// Length is counted in C# chars, so a nickname of 9 chars passes and one of 10 is rejected.
	/// </summary>
	private static int nicknameLimit = 9; 

	private static List<string> characterNames = new List<string>(){"ドロシー","トト","クロウ","ジャック","レオン","オズ"};
	private static ActionMessageEndPopup.Charactor[] characterValues = {
		ActionMessageEndPopup.Charactor.DOROTHY,
		ActionMessageEndPopup.Charactor.TOTO,
		ActionMessageEndPopup.Charactor.CROW,
		ActionMessageEndPopup.Charactor.JACK,
		ActionMessageEndPopup.Charactor.LION,
		ActionMessageEndPopup.Charactor.OZ };

	private static string NAME_NO_TITLE = "（呼び捨て）";
	/// <summary>
	/// The last entry marks "no honorific"; OnClickOk swaps it for an empty string before passing
	/// it on.
	/// </summary>
	private static List<string> titleOfHonorNames = new List<string>(){"さん","ちゃん","くん","様",NAME_NO_TITLE};

	// 初期化
	void Start()
	{
		dataManager = DataManager.GetDataManager();
		commonManager = CommonManager.GetInstance();
		characterList.items = characterNames;
		titleOfHonorList.items = titleOfHonorNames;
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
		if(bButtonOk == false)
			return;
		
		string nickname = nicknameForm.text;
		Debug.Log ("nickname: " + nickname);
		if(nickname.Equals(string.Empty))
		{
			Debug.Log ("nickname is empty");
			bButtonOk = false;
			TwoButtonPopup tbp = TwoButtonPopup.Create ();
			tbp.SetTexts("エラー", "ニックネームを入力してください");
			tbp.SetButtonLeft("ＯＫ", () => {
				bButtonOk = true;
				return;
			});
			return;
		}
		else if( nickname.Length > nicknameLimit )
		{
			Debug.Log ("nickname is too long");
			bButtonOk = false;
			TwoButtonPopup tbp = TwoButtonPopup.Create ();
			tbp.SetTexts("エラー", "ニックネームは９文字までで入力してください");
			tbp.SetButtonLeft("ＯＫ", () => {
				bButtonOk = true;
				return;
			});
			return;
		}

		// If the list value matches no name, chara stays NONE and the end popup shows no character
		// sprite.
		ActionMessageEndPopup.Charactor chara = ActionMessageEndPopup.Charactor.NONE;
		for(int pos=0; pos < characterNames.Count; pos++){
			if(characterNames[pos].Equals(characterList.value)){
				chara = characterValues[pos];
				break;
			}
		}

		string titleOfHonor = titleOfHonorList.value;
		if(titleOfHonor.Equals(NAME_NO_TITLE))
		{	// 敬称なし
			titleOfHonor = string.Empty;
		}

		Debug.Log ("nickname: " + nickname + " chara:" + chara + " title: " + titleOfHonor);

		GameObject go = ObnedorTools.CreateFromResourcePrefabInParent ("Prefabs/Popup/ActionMessageEndPopup", commonManager.popupRoot);
        ActionMessageEndPopup sc = go.GetComponent<ActionMessageEndPopup> ();
		// These fields are set in the same call that creates the popup, so they are in place
		// before the new popup's Start reads them.
		sc.selectedNickname = nickname;
		sc.selectedChara = chara;
		sc.selectedTitleOfHonor = titleOfHonor;

		// メッセージ先のポップアップ閉じる
		GetComponent<Obnedor.UIWindow>().Close();
	}
}
