/*
 * Shows the thank-you screen after a message is chosen. ActionMessageFormPopup fills the public
 * fields right after creating it. Start hides all six character sprites and then reveals only the
 * one matching selectedChara, after formatting that sprite's child Message label with the nickname
 * and honorific. The picture button opens the wallpaper site for MAX_RANK, but only when a URL
 * comes back and a connection succeeds.
 */
using System;
using UnityEngine;
using Obnedor;

public class ActionMessageEndPopup : MonoBehaviour
{
	/// <summary>
	/// キャラクター
	/// </summary>
	public enum Charactor
	{
		DOROTHY,
		TOTO,
		CROW,
		JACK,
		LION,
		OZ,
		NONE,
	}

	private static int MAX_RANK = 5;
	
	private CommonManager commonManager;
	private DataManager dataManager;

	public ActionMessageEndPopup.Charactor selectedChara;
	public string selectedNickname;
	public string selectedTitleOfHonor;

	[SerializeField]
	private UISprite thanksDorothy;
	
	[SerializeField]
	private UISprite thanksCrow;
	
	[SerializeField]
	private UISprite thanksJack;
	
	[SerializeField]
	private UISprite thanksLion;
	
	[SerializeField]
	private UISprite thanksOz;
	
	[SerializeField]
	private UISprite thanksToto;

	// 初期化
	void Start()
	{
		dataManager = DataManager.GetDataManager();
		commonManager = CommonManager.GetInstance();
		thanksDorothy.gameObject.SetActive (false);
		thanksCrow.gameObject.SetActive (false);
		thanksJack.gameObject.SetActive (false);
		thanksLion.gameObject.SetActive (false);
		thanksOz.gameObject.SetActive (false);
		thanksToto.gameObject.SetActive (false);

		UISprite thanksCharactor = null;
		
		switch (selectedChara) {
		case ActionMessageEndPopup.Charactor.DOROTHY:
			thanksCharactor = thanksDorothy;
			break;
		case ActionMessageEndPopup.Charactor.CROW:
			thanksCharactor = thanksCrow;
			break;
		case ActionMessageEndPopup.Charactor.JACK:
			thanksCharactor = thanksJack;
			break;
		case ActionMessageEndPopup.Charactor.LION:
			thanksCharactor = thanksLion;
			break;
		case ActionMessageEndPopup.Charactor.OZ:
			thanksCharactor = thanksOz;
			break;
		case ActionMessageEndPopup.Charactor.TOTO:
			thanksCharactor = thanksToto;
			break;
		}
		
		// NONE, or any value without a case, leaves thanksCharactor null, so every sprite stays
		// hidden.
		if(thanksCharactor != null)
		{
			UILabel message = thanksCharactor.gameObject.transform.FindChild("Message").GetComponent<UILabel>();
			// The label's designed text serves as the format string. {0} takes the nickname and
			// {1} the honorific, which is empty when the form chose no title.
			message.text = string.Format(message.text, selectedNickname, selectedTitleOfHonor);
			thanksCharactor.gameObject.SetActive (true);
		}
	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// リザルトを画像で見るボタン
	/// </summary>
	public void OnClickShowPicture()
	{
		string webView = DataManager.GetWallpaperSite (MAX_RANK);
		Debug.Log (webView);
		// An empty URL skips the open entirely.
		if(!webView.Equals(string.Empty) && CommonManager.TryConnect())
		{
			Application.OpenURL(webView);
		}
	}
}
