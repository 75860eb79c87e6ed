/*
 * Runs the shop screen, which splits store products into a wing list and a crystal list and fills
 * fixed UI slots from them. Start hides every slot and shows the wing or crystal tab depending on
 * limiterItems.FreeWing. It then refreshes the player status and runs updateContents, which waits
 * for a ShopObject to finish checking products and sorts them. Purchases go through
 * AskBuyWingsRealy or OnCrystalItem to ShopObject.BuyItem. The success callback refreshes status
 * and rebuilds the ShopObject and both lists, while the error callback only refreshes status.
 * bButtonOK is cleared when a purchase starts and set again when either callback finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Obnedor;

namespace Obnedor {
/// <summary>
/// Unity adds a PaymentManager to this GameObject if none is present when ShopManager is added.
/// </summary>
[RequireComponent(typeof(PaymentManager))]
public class ShopManager : SceneBase {
	// アタッチしたGameObject
	[SerializeField] private GameObject MoveRoot = null;
	[SerializeField] private DisplayObjects WingsObject;
	[SerializeField] private DisplayObjects CrystalsObject;

	/// <summary>
	/// Inspector group for one tab. RootObject is toggled to switch tabs, and updateContents uses
	/// items[i] and shopItem[i] at the same index, so shopItem needs an entry for every filled
	/// slot.
	/// </summary>
	[Serializable]
	public class DisplayObjects
	{
		public GameObject RootObject;
		public GameObject[] items;
		public ShopItem[] shopItem;
	}
		
	[SerializeField] private WingCrystalCounter wingCrystalCounter;
		
	private ShopObject shopObject;
	/// <summary>
	/// StoreData of the purchase in progress; MainStatusOnBuySuccess reads its itemID and freepass
	/// after the store reports success.
	/// </summary>
	StoreData BuyRequest;
	private DataManager dataManager;				// データマネージャ
	
	//エラー処理用
	private bool oneTimeFlag_BuyOneTimeItem = false;
	
	/// <summary>
	/// False until Start completes and during a purchase; every button handler returns early while
	/// it is false.
	/// </summary>
	private bool bButtonOK = false;
	
	/// <summary>
	/// Wings and Crystals are null until updateContents builds them; SetShopObject(true) sets them
	/// back to null so the next updateContents sorts again.
	/// </summary>
	private List<StoreData> Wings = null;
	private List<StoreData> Crystals = null;
	
	// Use this for initialization
	protected override void OnAwake() {
		dataManager = DataManager.GetDataManager();
		// Places the panel at x = 720 before Start runs EtcFunctions.ObjectIn on it.
		MoveRoot.transform.localPosition = new Vector3(720, 0, 0);
	}

	// Use this for initialization
	IEnumerator Start () {

		for(int iW00=0;iW00<WingsObject.items.Length;iW00++)
			WingsObject.items[iW00].SetActive(false);


		for(int iW00=0;iW00<CrystalsObject.items.Length;iW00++)
			CrystalsObject.items[iW00].SetActive(false);
		

		// Once FreeWing is set, the shop opens on the crystal tab.
		if(dataManager.limiterItems.FreeWing){
			WingsObject.RootObject.SetActive(false);
			CrystalsObject.RootObject.SetActive(true);
		}else{
			WingsObject.RootObject.SetActive(true);
			CrystalsObject.RootObject.SetActive(false);
		}
		
		yield return StartCoroutine(base.FadeIn());
		//ここは即呼んでよい
        NetworkPopup.ShowForceServerAccess();
		
		Indicator.Show(30f);
		//メンテ確認←どうしても必須！
		yield return StartCoroutine(CheckMainState());
		//データ取得完了後に
		yield return StartCoroutine(updateContents());
		Indicator.Stop();
		
		yield return StartCoroutine(EtcFunctions.ObjectIn(MoveRoot));
		
		bButtonOK = true;
	}

	/// <summary>
	/// Requests the status and polls each frame until the response type is Registed; Start waits
	/// for this before reading any products.
	/// </summary>
	private IEnumerator CheckMainState() {
		// ステータス取得
		APICallForceMainStatus api = gameObject.AddComponent<APICallForceMainStatus>();
		yield return StartCoroutine(api.Call());
		while (api.responseType != APICallForceMainStatus.ResponseType.Registed) yield return null;
	}
			
	/// <summary>
	/// With bReset, destroys the current ShopObject and clears both lists so the next
	/// updateContents sorts fresh product data. Without it, a ShopObject is only created if none
	/// exists. A newly created one gets ErrorBack as its product-check error callback.
	/// </summary>
	private void SetShopObject(bool bReset){
		if(shopObject != null && bReset){
			Destroy(shopObject.gameObject);
			shopObject = null;
			Wings = null;
			Crystals = null;
		}
			
		if(shopObject == null){
			GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Payment/ShopObject", this.gameObject);
			shopObject = go.GetComponent<ShopObject>();
			shopObject.SetCheckProductErrorReturnCallBack(ErrorBack);
		}
	}
		
	// 毎フレーム呼び出し
	void Update () {
	}
	
	private IEnumerator updateContents()
	{
		bool bError = false;
		
		SetShopObject(false);
		StoreData sd = null;
		
		// Waits frame by frame until the ShopObject has finished checking products.
		while(!shopObject.isCheckProductEnd()){
			yield return null;
		}
		
		//リロードしないでからここに来ることがある
		if(Wings != null && Crystals != null){
			// Both lists already exist, so the slots are left as they are.
			yield break;
		}
		
		DeviceConsole.Log("updateContents");
		
		//通信継続中(ボタンを押さないと見た目変わらない
		//通信中は常に表示しているので、ここではインジケータを更新する必要なし
		
		Indicator.Show(30f);
		
		Wings = new List<StoreData>();
		Crystals = new List<StoreData>();
		int iW00=0;
		int iGoodsCount = 0;
		// GetItemParameter is read with index 0, 1, 2 and so on until it returns null. The null
		// read breaks before the increment, so three products leave iGoodsCount at 3.
		for( iW00 = 0; true; iGoodsCount++){
			sd = shopObject.GetItemParameter(iW00++);
			if(sd == null){break;}

			// A product with freepass > 0 goes to Wings, and one with both wingNum and crystalNum
			// above zero goes to Wings subject to the rules below. One with no wings but crystals
			// goes to Crystals, and any other product is dropped.
			if(sd.freepass > 0){
				Wings.Add(sd);
			}else if(sd.wingNum > 0 && sd.crystalNum > 0){
				bool bSetFlag = true;

				// For item IDs 100 and 101 only: after item 100 was bought in this scene, only 100
				// is kept. Otherwise, with FreeWing, only 101 is kept. Otherwise each is kept when
				// its display is above zero.
				if(sd.itemID.CompareTo("100") == 0||sd.itemID.CompareTo("101") == 0)
				{
					if(oneTimeFlag_BuyOneTimeItem){
						if(sd.itemID.CompareTo("100") == 0){
							bSetFlag = true;
						}else{
							bSetFlag = false;
						}
					}
					else if(dataManager.limiterItems.FreeWing){
						if(sd.itemID.CompareTo("101") == 0){
							bSetFlag = true;
						}else{
							bSetFlag = false;
						}
					}
					else if(sd.display > 0){
						bSetFlag = true;
					}else{
						bSetFlag = false;
					}
				}

				if(bSetFlag){
					Wings.Add(sd);
				}
			}else if(sd.wingNum <= 0 && sd.crystalNum > 0){
				Crystals.Add(sd);
			}
		}

		// With no products the indicator is stopped here as well as after the slots are filled.
		if(iGoodsCount <= 0){
			Indicator.Stop();
		}
		
		// Slot i shows Wings[i] in list order. Slots past the end of the list are hidden, and
		// products past the last slot are not shown.
		for(iW00=0;iW00<WingsObject.items.Length;iW00++)	
		{
			if(iW00 >= Wings.Count)
			{
				WingsObject.items[iW00].SetActive(false);
				continue;
			}
			
			string normalPrice = string.Empty;
			WingsObject.items[iW00].SetActive(true);
			// A product with linkProductID shows the linked product's price as normalPrice. A link
			// that cannot be found marks the whole update as failed.
			if(! string.IsNullOrEmpty( Wings[iW00].linkProductID ) ){
				StoreData sdW00 = shopObject.GetItemParameterByItemID(Wings[iW00].linkProductID);
				if(sdW00 == null){
					bError = true;
				}else{
					normalPrice = sdW00.price;
				}
			}
			
			// Products with display 0 or less are still shown, but masked.
			bool bMask = false;
			if(Wings[iW00].display > 0){
				bMask = false;
			}else{
				bMask = true;
			}
			
			// A false result from SetParameters also counts as a failure.
			if(! WingsObject.shopItem[iW00].SetParameters(ObnedorTools.ToInt( Wings[iW00].itemID ) , Wings[iW00].price , normalPrice , bMask ) )
			{
				bError = true;
			}
		}
		
		// Same filling as for wings, applied to the crystal slots.
		for(iW00=0;iW00<CrystalsObject.items.Length;iW00++)
		{
			if(iW00 >= Crystals.Count)
			{
				CrystalsObject.items[iW00].SetActive(false);
				continue;
			}
			
			string normalPrice = string.Empty;
			CrystalsObject.items[iW00].SetActive(true);
			if(! string.IsNullOrEmpty( Crystals[iW00].linkProductID ) ){
				StoreData sdC00 = shopObject.GetItemParameterByItemID(Crystals[iW00].linkProductID);
				if(sdC00 == null){
					bError = true;
				}else{
					normalPrice = sdC00.price;
				}
			}
			
			bool bMask = false;
			if(Crystals[iW00].display > 0){
				bMask = false;
			}else{
				bMask = true;
			}
			
			if(! CrystalsObject.shopItem[iW00].SetParameters(ObnedorTools.ToInt( Crystals[iW00].itemID ) , Crystals[iW00].price , normalPrice , bMask ) )
			{
				bError = true;
			}
		}

		Indicator.Stop();
		// Any failure above shows an error popup whose OK goes to TopMenu; slots already filled
		// stay as they are.
		if(bError){
			TwoButtonPopup TW = TwoButtonPopup.Create();
			TW.SetTexts("エラー","アイテム情報取得に失敗しました\n一度トップメニューに戻ります");
			TW.SetButtonRight("ＯＫ",()=>{SceneChange("TopMenu",FadeType.Now_Now);return;});
		}
	}
	
	
	public void WingTab()
	{
		// Tabs only switch the two root objects; slot contents are not rebuilt.
		if(!dataManager.canDoAfterTouch())
			return;	
		if(!bButtonOK) return;

		WingsObject.RootObject.SetActive (true);
		CrystalsObject.RootObject.SetActive(false);
	}

	public void CrystalTab()
	{
		if(!dataManager.canDoAfterTouch())
			return;	
		if(!bButtonOK) return;

		CrystalsObject.RootObject.SetActive (true);
		WingsObject.RootObject.SetActive(false);
	}
	

	/// <summary>
	/// Explain buttons pass these popup item IDs: wing 1 passes 0, wings 2 to 4 pass 2 to 4, and
	/// crystals 1 and 2 pass 5 and 6.
	/// </summary>
	public void WingItemExplain1()
	{
		this.ItemExplain(0);
	}
	public void WingItemExplain2()
	{
		this.ItemExplain(2);
	}
	public void WingItemExplain3()
	{
		this.ItemExplain(3);
	}
	public void WingItemExplain4()
	{
		this.ItemExplain(4);
	}
	
	public void CrystalItemExplain1()
	{
		this.ItemExplain(5);
	}
	public void CrystalItemExplain2()
	{
		this.ItemExplain(6);
	}
	
	private void ItemExplain(int iID)
	{
		// 通信試行中の時は有効にしない
		if(!dataManager.canDoAfterTouch())
			return;	
		if(shopObject.isBuyItemStarted())	return;
		if(!bButtonOK) return;
		
		// The first wing slot passes 0, which becomes 1 when Wings[0] is item 101.
		if(iID == 0)
		{
				if(Wings[0].itemID.CompareTo("101") == 0)
				{
					iID++;
				}
		}
		
		GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/ShopItemExplainPopup", commonManager.popupRoot);	
		ShopItemExplainPopup SIE = go.GetComponent<ShopItemExplainPopup>();
		SIE.SetItemID(iID);
	}
	
	//羽根購入ボタン
	public void WingItem1()
	{
		this.AskBuyWingsRealy(1);
	}
	
	public void WingItem2()
	{
		this.AskBuyWingsRealy(2);
	}
	
	public void WingItem3()
	{
		this.AskBuyWingsRealy(3);
	}
	
	public void WingItem4()
	{
		this.AskBuyWingsRealy(4);
	}
	
	/// <summary>
	/// Buttons 1 to 3 check the wing amount with canBuyWings before buying, while button 4 goes
	/// straight to OnWingItem. bButtonOK is cleared before either path, so further taps are ignored
	/// until a purchase callback or the Cancel button sets it back.
	/// </summary>
	private void AskBuyWingsRealy(int iID)
	{
		// 通信試行中の時は有効にしない
		if(!dataManager.canDoAfterTouch())
			return;	
		if(shopObject.isBuyItemStarted())	return;
		if(!bButtonOK) return;
		
		bButtonOK = false;
		int iPlusWings = 0;
		
		if(iID <= 3){
			iPlusWings = Wings[iID-1].wingNum;
		}else{
			OnWingItem(iID);
			return;
		}
		
		//お詫びボタン
		if(iPlusWings == 50){
			iPlusWings = 33;
		}
		
		if( dataManager.canBuyWings(iPlusWings) ){
			OnWingItem(iID);
		}else{
			// When canBuyWings is false, a warning popup offers Cancel, which re-enables the
			// buttons, or buying anyway.
			TwoButtonPopup TW = TwoButtonPopup.Create();
			TW.SetTexts("注意","物語終盤の為、この購入により\n金の羽根が余ってしまう\n可能性があります。\n\n十分にご注意ください！");
			TW.SetButtonRight("キャンセル",()=>{bButtonOK = true;return;});
			TW.SetButtonLeft("購入",()=>{OnWingItem(iID);return;});	
		}
	}
	
	private void OnWingItem(int iID)
	{
		string strSP = string.Empty;
		
		// Converts the 1-based button number to the index into Wings.
		iID = iID-1;
		TextVRAM.addText("OnWingItem"+iID);
		TextVRAM.addText(Wings[iID].productID);
		
		BuyRequest = Wings[iID];
		// freepass products get a fixed thank-you text, and others show stock before and after.
		// For example, 10 stock wings and 5 crystals with a 30-wing, 2-crystal product give 10⇒40
		// and 5⇒7.
		if(Wings[iID].freepass>0){
			strSP = 
			"[n]『不死鳥の羽根』のご購入\nありがとうございました！\n\n今後は金の羽根を消費せずに、\nストレスフリーで物語をお楽し\nみいただけます！　　　　　　";
		}else{
			strSP = 
			string.Format(
				"[n]ご購入ありがとうございました\n\n"+
				"ストックの羽根：{0}⇒[a]{1}\n[n]"+
				"　クリスタル　：{2}⇒[a]{3}",
				dataManager.limiterItems.StockWingNum,
				dataManager.limiterItems.StockWingNum+Wings[iID].wingNum,
				dataManager.limiterItems.CrystalNum,
				dataManager.limiterItems.CrystalNum+Wings[iID].crystalNum
			);
		}
		
		// [n] and [a] are placeholders replaced with color tags; the pair used depends on
		// MenuMusicplayer.bStoppedByGameMain.
		MenuMusicplayer MMP = commonManager.GetOptionManager<MenuMusicplayer>();
		if(MMP.bStoppedByGameMain){
			strSP = strSP.Replace("[n]","[ffffff]");
			strSP = strSP.Replace("[a]","[00ffff]");
		}else{
			strSP = strSP.Replace("[n]","[321400]");
			strSP = strSP.Replace("[a]","[0000ff]");
		}
		
		// ShopObject runs the store purchase and is given OnBuySuccess, OnBuyError and the message
		// text strSP.
		shopObject.BuyItem(Wings[iID].productID,OnBuySuccess,OnBuyError,strSP);
	}
	

	public void CrystalItem1()
	{
		this.OnCrystalItem(1);
	}
	
	public void CrystalItem2()
	{
		this.OnCrystalItem(2);
	}
	
	/// <summary>
	/// Unlike wing purchases there is no canBuyWings check. Button 1 or 2 maps to Crystals[0] or
	/// Crystals[1], and the text shows crystals before and after.
	/// </summary>
	private void OnCrystalItem(int iID)
	{
		//試行中の時は有効にしない
		if(!dataManager.canDoAfterTouch())
			return;	
		if(shopObject.isBuyItemStarted())	return;
		if(!bButtonOK) return;
		bButtonOK = false;

		string strSP = string.Empty;

		iID = iID-1;
		TextVRAM.addText("OnCrystalItem"+iID);
		TextVRAM.addText(Crystals[iID].productID);
		
		BuyRequest = Crystals[iID];
		
		strSP = 
			string.Format(
				"[n]ご購入ありがとうございました\n\n"+
				"[n]　クリスタル　：{0}⇒[a]{1}",
				dataManager.limiterItems.CrystalNum,
				dataManager.limiterItems.CrystalNum+Crystals[iID].crystalNum
			);
		
		MenuMusicplayer MMP = commonManager.GetOptionManager<MenuMusicplayer>();
		if(MMP.bStoppedByGameMain){
			strSP = strSP.Replace("[n]","[ffffff]");
			strSP = strSP.Replace("[a]","[00ffff]");
		}else{
			strSP = strSP.Replace("[n]","[321400]");
			strSP = strSP.Replace("[a]","[0000ff]");
		}
		
		
		shopObject.BuyItem(Crystals[iID].productID,OnBuySuccess,OnBuyError,strSP);
	}
	
	/// <summary>
	/// Registered with the ShopObject as its product-check error callback; leaves the shop for
	/// Splash.
	/// </summary>
	public void ErrorBack()
	{
		SceneChange("Splash",FadeType.Now_Now);
	}
	
	// トップメニューに遷移
	public IEnumerator Back() {
		// Back and Return behave the same: both guards, ObjectOut on the panel, then TopMenu.
		if(!dataManager.canDoAfterTouch())
			yield break;
		if(!bButtonOK) yield break;

		yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
        SceneChange("TopMenu", FadeType.Now_Now);
	}
	// 戻るボタン
	// 時間を掛けず、フェードも掛けず遷移
	public IEnumerator Return() {
		if(!dataManager.canDoAfterTouch())
			yield break;
		if(!bButtonOK) yield break;
			
		// 戻る前にObjectOut
		yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
        SceneChange("TopMenu", FadeType.Now_Now);
	}
	// オプション表示
	public void Option()
	{
		if(! dataManager.canDoAfterTouch() )
			return;	
		if(!bButtonOK) return;
		
		OptionPopup.Create(this.MoveRoot);
	}
	
	public void OnBuySuccess()
	{
		StartCoroutine(MainStatusOnBuySuccess());
	}

	private IEnumerator MainStatusOnBuySuccess()
	{
		bool bInvitePopup = false;

		Indicator.Show(30f);
		
		// Buying item 100 sets the flag that keeps item 101 out of the wing list in later
		// updateContents runs in this scene.
		if(BuyRequest.itemID.CompareTo("100") == 0)
		{
			oneTimeFlag_BuyOneTimeItem = true;
		}
	
		// Only freepass exactly 1 opens the invitation popup at the end.
		if(BuyRequest.freepass==1)
		{
			bInvitePopup = true;
		}

		DeviceConsole.Log("APICallMainStatus");
		APICallMainStatus api = gameObject.AddComponent<APICallMainStatus>();
		// After the status call, the ShopObject and both lists are rebuilt so prices and
		// availability reflect the purchase.
		yield return StartCoroutine(api.Call());

		DeviceConsole.Log("SetShopObject");
		SetShopObject(true);
		DeviceConsole.Log("updateContents");
		yield return StartCoroutine(updateContents());
		
		//不死鳥の羽根を購入したときは、↓
		if(dataManager.limiterItems.FreeWing){
			CrystalsObject.RootObject.SetActive(true);
			WingsObject.RootObject.SetActive(false);
		}
		DeviceConsole.Log("updateContents finished");
		
		Indicator.Stop();
		
		// Buttons come back only after the lists have been rebuilt.
		bButtonOK = true;
		
			//popup
			if(bInvitePopup)
			{
				GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/InvitationExplainPopup", commonManager.popupRoot);	
				InvitationExplainPopup IEP = go.GetComponent<InvitationExplainPopup>();
				// Dummy only logs, so closing the popup has no further effect.
				IEP.SetCallBack(Dummy);
			}
	}
	
	public void OnBuyError()
	{
		StartCoroutine(MainStatusOnBuyError());
	}

	/// <summary>
	/// After a failed purchase the status is still refreshed, but the lists are not rebuilt.
	/// </summary>
	private IEnumerator MainStatusOnBuyError()
	{
		Indicator.Show(30f);
		APICallMainStatus api = gameObject.AddComponent<APICallMainStatus>();
		yield return StartCoroutine(api.Call());
		
		Indicator.Stop();
		
		bButtonOK = true;
	}
	
	void OnDestroy()
	{
		// Saves data when this component is destroyed, as happens when the scene is left.
		dataManager.WriteSaveData();
	}
	
	public void Dummy()
	{
		DeviceConsole.Log("OnOK -> Dummy");	
	}
}
}
