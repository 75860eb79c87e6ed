using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Obnedor;

namespace Obnedor
{
public class ShopObject : MonoBehaviour
{
	// ======================================================================
	private PaymentManager paymentManager;
	private string SuccessMessage = string.Empty;

	private Action ReturnCallBack;
	private Action SuccessCallBack;
	private Action ErrorCallBack;

	private bool bMiniPopup;

	private RestorePopup.Status reStatus;
	
	// ------------------------------------------------------------------------
	
	void Awake()
	{
		paymentManager = GetComponent<PaymentManager>();
		paymentManager.ErrorForce = Error_Force;
	}
	
	void Update()
	{
	}
	
	IEnumerator Start ()
	{
		yield return StartCoroutine(CheckProduct());
	}
	
	public IEnumerator RestoreData(bool bSilent)
	{
		DeviceConsole.Log("-OZ-:ShopObject RestoreData");

		reStatus = RestorePopup.Status.Non;

		RestorePopup RP = RestorePopup.Create (gameObject, true, true, bSilent);
		while (!RP.isFinish ()) 
		{
			yield return null;
		}
		reStatus = RP.status;
		RP.DestroyObject ();

		DeviceConsole.Log("-OZ-:ShopObject RestoreData finished");
	}

	public void SetPopupSize2Mini()
	{
		bMiniPopup = true;
	}

	public void SetCheckProductErrorReturnCallBack( Action callback )
	{
		ReturnCallBack = callback;
	}
	
	public StoreData GetItemParameter( int iID )
	{
		if( paymentManager == null){
			return null;
		}

		if( !paymentManager.isCreateItemList ){
			return null;
		}
		
		foreach( StoreData SD in paymentManager.itemList ){
			if( iID <= 0 ){
				return SD;
			}

			iID--;
		}
		
		return null;
	}
	
	// ======================================================================
	
	public StoreData GetItemParameter( string pid )
	{
		if( !paymentManager.isCreateItemList ){
			return null;
		}
		
		foreach( StoreData SD in paymentManager.itemList ){
			if( SD.productID.CompareTo( pid ) == 0 ){
				return SD;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// サーバアイテムIDからストアデータを返す
	/// </summary>
	/// <returns>The item parameter by item I.</returns>
	/// <param name="IID">サーバアイテムID.</param>
	public StoreData GetItemParameterByItemID( string IID )
	{
		if( !paymentManager.isCreateItemList ){
			return null;
		}
		
		foreach( StoreData SD in paymentManager.itemList ){
			if( SD.itemID.CompareTo( IID ) == 0 ){
				return SD;
			}
		}
		
		return null;
	}

	public bool isCheckProductEnd()
	{
		return paymentManager.isCreateItemList;
	}
	
	private IEnumerator CheckProduct()
	{
		Indicator.Show( 30 );
			
		yield return StartCoroutine( RestoreData(false) );
		
		DeviceConsole.Log("-OZ-:start ShopObject CheckProduct");
		if( paymentManager == null){
			DeviceConsole.Log("-OZ-:paymentManager is null");
		}
		
		Indicator.Show( 30 );
		yield return StartCoroutine( paymentManager.CheckProduct() );
		Indicator.Stop();
		
		string message = "\n\n" + paymentManager.actionMessage;
		
		if( paymentManager.state == PaymentManager.State.FailedInitialize )
		{
			DeviceConsole.Log("-OZ-:PaymentManager.State.FailedInitialize");

			TwoButtonPopup tbp = TwoButtonPopup.Create();
			tbp.SetTexts("注意","通信エラーが発生しました\n通信できる状態か\n確認してください。" + message );
			tbp.SetButtonLeft ("ＯＫ", ReturnCallBack);
	
			yield break;
		}else if( paymentManager.state == PaymentManager.State.FailedInitializeInvalid ){

			DeviceConsole.Log("-OZ-:PaymentManager.State.FailedInitializeInvalid");

			TwoButtonPopup tbp = TwoButtonPopup.Create();
			tbp.SetTexts("注意","通信エラーが発生しました\n通信できる状態か\n確認してください。" + message );
			tbp.SetButtonLeft ("ＯＫ", ReturnCallBack);
			yield break;
		}
		DeviceConsole.Log("-OZ-:Fnish ShopObject CheckProduct");
	}

	public string GetOneWingProductID()
	{
		if( paymentManager.isCreateItemList ){

			foreach( StoreData SD in paymentManager.itemList ){
				DeviceConsole.Log("-OZ-:productID = " + SD.productID );
				DeviceConsole.Log("-OZ-:Crystal = " + SD.crystalNum );
				DeviceConsole.Log("-OZ-:wingNum = " + SD.wingNum );
				
				if( SD.crystalNum == 0 && SD.wingNum == 1 ){
					return SD.productID;
				}
			
			}

			return string.Empty;

		}else if( paymentManager.state == PaymentManager.State.FailedInitializeNotGetList ){
			return "NG";
		}
		
		return null;
	}
	
#region ShopItemBuy	
	//======================================================================
	
	/// <summary>
	/// iosとandroidで製品IDのシートを共通にする
	/// </summary>
	/// <returns><c>true</c>, if item was bought, <c>false</c> otherwise.</returns>
	/// <param name="item_id">Item_id.</param>
	/// <param name="successCallBack">Success call back.</param>
	/// <param name="errorCallBack">Error call back.</param>
	public bool BuyItem ( string item_id, Action successCallBack, Action errorCallBack, string successMess )
	{
		SuccessMessage = successMess;
		
		DeviceConsole.Log("-OZ-:BuyItem");

		string product_id = GetProductID( item_id );
		DeviceConsole.Log("-OZ-:BuyItem " + product_id );

		if( product_id != null ){

			SuccessCallBack = successCallBack;
			ErrorCallBack = errorCallBack;
	
			StartCoroutine( StartPaymentProduct(product_id) );
			return true;
		}
		
		return false;
	}

	public bool isBuyItemStarted()
	{
		if( paymentManager.state == PaymentManager.State.PaymentStart ){
			return true;
		}
		
		return false;
	}

	public IEnumerator StartPaymentProduct( string pid )
	{
		Indicator.Show ( 30 );
		yield return StartCoroutine ( RestoreData (false) );

		string item_id = GetItemIDfromProductID ( pid );

		bool bError = false;
		
		#region IsPuluchase
		Indicator.Show ( 30 );
		MFRequest req = MFRequest.AttachRequest( gameObject );
		string param = string.Format( "&item_id={0}", item_id);
		req.ignoreAutoReactionErrorType = MFRequestErrorType.ResourceVersion;
		yield return StartCoroutine( req.StartRequest( "shop_ispurchase", param, MFRequest.ConnectionMode.Normal ) );
		
		if ( req.requestData.errorType != MFRequestErrorType.Non ) 
		{
			#if DEBUG
			Debug.LogError( req.requestData.errorMessage );
			#endif
			yield break;
		}
		
		if ( req.requestData.responseCode == "4170" || req.requestData.responseCode == "4171" ) 
		{
			bError = true;
		}
		
		if ( req.requestData.data != null ) 
		{
			Dictionary<string, object> dic = req.requestData.data.ToSimpleDictionary();

			int isPurchase = dic["is_purchase"].ToInt();
			if( isPurchase != 1 )
			{
				bError = true;
			}
		}

		if( bError )
		{
			TwoButtonPopup tw = TwoButtonPopup.Create();
			tw.SetTexts ("お知らせ", "このアイテムは\n販売していません");
			tw.SetButtonRight ("ＯＫ", ErrorCallBack);

			yield break;
		}
		#endregion
		
		
		paymentManager.Error = Error_withRestore;
		paymentManager.ErrorForce = Error_Force;
		paymentManager.ShowMessage = ShowMessage;
		
		// Indicator.Show is on
		StartCoroutine( paymentManager.PaymentProduct( pid ));
	}

	/// <summary>
	/// 引数の送りかたをitem_idに統一する。
	/// </summary>
	/// <returns>The product I.</returns>
	/// <param name="item_id">Item identifier.</param>
	public string GetProductID( string item_id )
	{
		if( paymentManager.itemList.Count <= 0 ){
			return null;
		}

		foreach( StoreData SD in paymentManager.itemList ){
			if( SD.productID.CompareTo( item_id ) == 0 ){
				return SD.productID;
			}
		}

		return null;
	}
	
	public string GetItemIDfromProductID( string pid )
	{
		if( paymentManager.itemList.Count <= 0 ){
			return null;
		}
		
		foreach( StoreData SD in paymentManager.itemList ){
			if( SD.productID.CompareTo( pid ) == 0 ){
				return SD.itemID;
			}
		}
		
		return null;
	}
	
	private void ShowMessage()
	{
		DeviceConsole.Log("-OZ-:ShopObject ShowMessage");
		
		string mess;
		bool bShort = false;

		Indicator.Stop();
		
		if( !string.IsNullOrEmpty( SuccessMessage ) )
		{
			bShort = true;
		}

		if(bShort )
		{
			mess = SuccessMessage;
		}else{
			mess = paymentManager.actionMessage;
		}

		TwoButtonPopup tw;

		if( bMiniPopup ){
			tw = TwoButtonPopup.CreateMini();
		}else{
			tw = TwoButtonPopup.Create();
		}
		tw.SetTexts ("購入完了", mess, bShort);
		tw.SetButtonLeft ("ＯＫ", SuccessCallBackStart);
	}
	
	private void SuccessCallBackStart()
	{
		DeviceConsole.Log("-OZ-:ShopObject SuccessCallBackStart");
		
		StartCoroutine (SuccessCallBackCheck ());
	}
	
	private IEnumerator SuccessCallBackCheck()
	{
		DeviceConsole.Log("-OZ-:ShopObject SuccessCallBackCheck");
		
		Indicator.Show ( 30 );
		yield return StartCoroutine ( RestoreData (false));

		if( reStatus == RestorePopup.Status.GetNumberError ||
		   reStatus == RestorePopup.Status.RestoreError )
		{
			// リストア中の物凄く嫌な感じの処理
			// 実質ここ通ることないと思うが・・・
			ObnedorTools.FindObject<SceneBase>().SceneChange( "Splash", FadeType.Now_Now );
		}else{
			Indicator.Stop ();
			SuccessCallBack ();
		}
	}

	private void Error_Force()
	{
		string mess = paymentManager.actionMessage;

		TwoButtonPopup tw = TwoButtonPopup.Create();
		tw.SetTexts("注意", mess );
		tw.SetButtonRight ("ＯＫ", ()=>{
			ObnedorTools.FindObject<SceneBase>().SceneChange( "Splash", FadeType.Now_Now );
		});
	}
	
	private void Error_withRestore()
	{
		DeviceConsole.Log("-OZ-:ShopObject Error");

		Indicator.Stop();

		string mess = paymentManager.actionMessage;
		ErrorCallBackStart( mess );
	}
	
	private void ErrorCallBackStart( string mess )
	{
		DeviceConsole.Log("-OZ-:ShopObject ErrorCallBackStart");
		
		StartCoroutine ( ErrorCallBackCheck( mess ));
	}
	
	private IEnumerator ErrorCallBackCheck( string mess )
	{
		DeviceConsole.Log("-OZ-:ShopObject ErrorCallBackCheck");

		Indicator.Show ( 30 );

		yield return StartCoroutine ( RestoreData( true ));

		Indicator.Stop();

		if( reStatus == RestorePopup.Status.RestoreSuccess )
		{
			SuccessCallBack ();		
		}else{
			TwoButtonPopup tbp = TwoButtonPopup.Create();
			tbp.SetTexts("注意", mess );
			tbp.SetButtonLeft ("ＯＫ", ErrorCallBack);
		}
	}
#endregion
}

}
