/*
 * Drives in-app purchasing through the MobaFramework billing bridge: it restores past purchases,
 * fetches the store's product list, merges that list with the server's shop_list, starts purchases
 * and receives native results through callback methods. Control goes out through MobaFramework
 * calls and comes back asynchronously through the On/on callback methods, which only update the
 * shared state, actionMessage and flags. Callers therefore poll state or the flags, as
 * CheckProduct does frame by frame, rather than receiving return values. Failures reach the UI
 * through the Error, ErrorForce and ShowMessage delegates, after actionMessage has been set to the
 * text to display.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;

using System;

using System.Linq;

using Obnedor.MiniJSON;



namespace Obnedor

{

	/// <summary>
	/// Unity component that must sit on a GameObject, because the native calls receive
	/// this.gameObject or its name. Lowercase callback variants mostly forward to the capitalized
	/// handler of the same event.
	/// </summary>
	public class PaymentManager : MonoBehaviour ,

		IAndroidConsumeCallback,
		IAndroidPaymentProductCallback,
		IAndroidProductRequestCallback,
		IAndroidRestoreCallback,
		IAndroidRestoreNumCallback,
		IAndroidStartBillingCallback

	{

		/// <summary>
		/// Backing field for state; it starts as NotInitialized, the first enum value, because an
		/// enum field defaults to zero.
		/// </summary>
		private State _state;

		

		/// <summary>
		/// Progress and outcome of the current operation. CheckProduct waits while the value is
		/// Restoreing or Initializing, so any callback that ends those phases must move the state
		/// away from them.
		/// </summary>
		public enum State

		{

			NotInitialized,

			Restoreing,

			Restored,

			RestoreFailed,

			Initializing,

			Initialized,

			FailedInitialize,

			FailedInitializeInvalid,

			FailedInitializeNotGetList,

			PaymentStart,

			CannotMakePayment,

			PaymentTransactionPurchasedRequestFailed,

			PaymentTransactionCancel,

			PaymentTransactionPurchasedPostRequest,

			PaymentTransactionStateFailed,

			BillingItemAlreadyOwnerd,

			GettingRestoreNum,

			GetRestoreNumError,

			GetRestoreNumSuccess,

			RestoreTransactionFailed

		}

		/// <summary>
		/// Products shown in the shop, built in CheckProduct from server entries whose store info
		/// was found. The list is created once in Awake and entries are only appended.
		/// </summary>
		public List<StoreData> itemList{ get; private set;}

		/// <summary>
		/// True after the store reported its product list as finished; until then GetProductInfo
		/// returns null for every ID.
		/// </summary>
		public bool isCheckProductList{ get; private set;}

		/// <summary>
		/// Set on every path out of CheckProduct once the product-list phase is over, successful or
		/// not, so callers polling it know the run has ended.
		/// </summary>
		public bool isCreateItemList{ get; private set;}

		/// <summary>
		/// Only this class writes the state and there is no change event, so the value is observed
		/// by polling.
		/// </summary>
		public State state

		{

			get

			{

				return this._state;

			}

			private set

			{

				// Assigning the current value leaves it untouched; no other work happens on a
				// change.
				if(value != this._state)

				{

					this._state = value;

				}
			}
		}

		/// <summary>
		/// Text shown to the player. Progress callbacks append raw bridge messages line by line,
		/// while failure and outcome handlers overwrite it with a fixed message, discarding what
		/// was appended.
		/// </summary>
		public string actionMessage {get; private set;}

		/// <summary>
		/// Raised after a failure message is placed in actionMessage; invoked only when a handler
		/// is attached.
		/// </summary>
		public Action Error;
		/// <summary>
		/// Raised instead of Error by the exception callbacks, after the exception text has been
		/// mapped through GetErrormessageByExceptionmessage.
		/// </summary>
		public Action ErrorForce;
		/// <summary>
		/// Raised when a purchase's post-request step completes and actionMessage holds the
		/// completion text.
		/// </summary>
		public Action ShowMessage;

		/// <summary>
		/// Product IDs from the store's product-request response, or the fixed IDs written by
		/// setDummyData.
		/// </summary>
		private List<string> productIDList = new List<string>();

		/// <summary>
		/// Runs before any coroutine can start, so CheckProduct and setDummyData find a list to
		/// append to and both flags false.
		/// </summary>
		void Awake()

		{

			this.itemList = new List<StoreData>();

			this.isCheckProductList = false;

			this.isCreateItemList = false;

		}

		

		/// <summary>
		/// Coroutine: restore first, then fetch the store product list, then download shop_list and
		/// keep each entry whose product the store knows. It must be started with StartCoroutine;
		/// each waiting loop yields one frame at a time until a callback changes state. Example: a
		/// shop_list of three entries, one without store info, leaves two items in itemList and
		/// then sets isCreateItemList.
		/// </summary>
		public IEnumerator CheckProduct()
		{
			DeviceConsole.Log("-OZ-:PaymentManager CheckProduct");

			string moba_keyword = "---useitem---";

			// Only this value reaches GetProductList; the first assignment is replaced before use.
			moba_keyword = "googleplay";

			yield return null;
			// Cleared so the restore step's callbacks start from an empty message.
			actionMessage = string.Empty;

			// Sets state to Restoreing before returning, which is what the loop below waits on.
			this.Restore();
			



			DeviceConsole.Log("-OZ-:MobaFramework.RestorePayments Waiting...");

			yield return null;
			

			// Ends when a restore callback sets Restored or RestoreFailed; a failed restore does
			// not stop the rest of this coroutine, only that callback's Error is raised.
			while(this.state == State.Restoreing)
			{
				yield return null;
			}

			DeviceConsole.Log("-OZ-:MobaFramework.RestorePayments Waiting out");

			



			// Skipped when the product list was already received or a request is in flight; in
			// either case the state left at this point decides the Initialized check below.
			if(!isCheckProductList && this.state != State.Initializing)

			{
				actionMessage = string.Empty;
				this.state = State.Initializing;

				DeviceConsole.Log("-OZ-:MobaFramework.GetProductList useItem");

				// A true return means the request was sent and the answer arrives through the
				// product-request callbacks; false sets FailedInitialize at once.
				if(MobaFramework.GetProductList(moba_keyword, this.gameObject))

				{

					DeviceConsole.Log("-OZ-:MobaFramework.GetProductList Waiting...");

					// OnProductRequestFinished ends the wait with Initialized, and
					// OnProductRequestFailed or OnProductRequestResponceNull end it with
					// FailedInitialize; the invalid and not-ID callbacks do not change state.
					while(this.state == State.Initializing)
					{
						yield return null;
					}

				}

				else

				{
					DeviceConsole.Log("-OZ-:MobaFramework.GetProductList failed");

					this.state = State.FailedInitialize;

				}

			}
			DeviceConsole.Log("-OZ-:MobaFramework.GetProductList finished");

			// Any other state ends the coroutine here without requesting shop_list, still setting
			// isCreateItemList.
			if(this.state != State.Initialized)
			{
				DeviceConsole.Log("-OZ-:MobaFramework.GetProductList state != State.Initialized");

				this.isCreateItemList = true;

				yield break;

			}

			DeviceConsole.Log("-OZ-:MobaFramework.GetProductList state is State.Initialized");
			DeviceConsole.Log("-OZ-:shop_list get");

			// The request is attached to this object and run as a nested coroutine, so the code
			// after the yield sees its finished requestData.
			MFRequest req = MFRequest.AttachRequest(this.gameObject);

			yield return StartCoroutine(req.StartRequest("shop_list", string.Empty, MFRequest.ConnectionMode.Normal));
			DeviceConsole.Log("-OZ-:shop_list got");
			
			// Only a result with error type Non is converted; any other error type sets
			// FailedInitializeNotGetList.
			if(req.requestData.errorType == MFRequestErrorType.Non)
			{
				DeviceConsole.Log("-OZ-:shop_list change to Dictionary");
				Dictionary<string, object> list = req.requestData.data.ToSimpleDictionary();
				DeviceConsole.Log("-OZ-:shop_list changed complete");
				
				// Each value of the response dictionary is expected to be a dictionary describing
				// one shop entry; the keys are ignored.
				foreach(object dic in list.Values)
				{
					DeviceConsole.Log("-OZ-:shop_list changed to list");
					StoreData d = new StoreData(dic as Dictionary<string, object>);
					DeviceConsole.Log("-OZ-:GetProductInfo " + addMessage(d.productID) );
					// Returns null when the store does not know the ID; such entries are left out
					// of itemList without failing the run.
					FWProductInfo fwpi = GetProductInfo(d.productID);
					
					if(fwpi != null)
					{	
						DeviceConsole.Log("-OZ-:GetProductInfo " + addMessage(d.productID) + " get !!");
						// Applies the store's product info to the entry before validity is
						// checked.
						d.OverridePrice(fwpi);

						// One invalid entry stops the whole run with FailedInitializeInvalid;
						// entries already appended stay in itemList.
						if(!d.productValid)
						{
							DeviceConsole.Log("-OZ-:GetProductInfo !d.productValid");

							this.state = State.FailedInitializeInvalid;
							
							this.isCreateItemList = true;
							
							yield break;
							
						}

						itemList.Add(d);

					}
					else
					{
						DeviceConsole.Log("-OZ-:GetProductInfo is null");
					}
					
				}
				DeviceConsole.Log("-OZ-:shop_list converted ");

				this.isCreateItemList = true;
				
			}
			else
			{
				DeviceConsole.Log("-OZ-:shop_list initialize failed. not get list");
				
				this.state = State.FailedInitializeNotGetList;
				
				this.isCreateItemList = true;
				
				yield break;
			}



			
		}

		/// <summary>
		/// Fills productIDList and itemList with eight fixed entries and marks the manager
		/// Initialized, without any store or server call. Each dictionary uses the same keys
		/// StoreData reads from shop_list: item_id, product_id, title, description, price, display,
		/// wingnum, crystalnum and freepath.
		/// </summary>
		private void setDummyData()

		{



			
			string set1 = "set1";

			string set2 = "set2";

			string set3 = "set3";

			string set4 = "set4";

			string freepath = "freepath";

			string one = "one";

			string cry1 = "crystal01";

			string cry2 = "crystal02";



			// The short names above are replaced before use, so only these full IDs go into the
			// lists.
			set1 = "google.jp.co.obtazo.oz.set1";

			set2 = "google.jp.co.obtazo.oz.set2";

			set3 = "google.jp.co.obtazo.oz.set3";

			set4 = "google.jp.co.obtazo.oz.set4";

			freepath = "google.jp.co.obtazo.oz.freepath";

			one = "google.jp.co.obtazo.oz.one";

			cry1 = "google.jp.co.obtazo.oz.crystal01";

			cry2 = "google.jp.co.obtazo.oz.crystal02";

			



			// Replaces any list received from the store.
			this.productIDList = new List<string>();

			this.productIDList.Add(set1);

			this.productIDList.Add(set2);

			this.productIDList.Add(set3);

			this.productIDList.Add(set4);

			this.productIDList.Add(freepath);

			this.productIDList.Add(one);

			this.productIDList.Add(cry1);

			this.productIDList.Add(cry2);

			

			Dictionary<string, object> temp;

			StoreData tempData;



			temp = new Dictionary<string, object>();

			temp["item_id"] = "100";

			temp["product_id"] = set1;

			temp["title"] = "使わないともったいない";

			temp["description"] = "金の羽根おためし４枚セット（＋クリスタル１コ）";

			temp["price"] = @"\100";

			temp["display"] = "1";

			// Only this first entry carries link_item_id; the others omit the key.
			temp["link_item_id"] = "101";

			temp["wingnum"] = "4";

			temp["crystalnum"] = "1";

			temp["freepath"] = "0";



			tempData = new StoreData(temp);

			

			this.itemList.Add(tempData);



			temp = new Dictionary<string, object>();

			temp["item_id"] = "101";

			temp["product_id"] = set2;

			temp["title"] = "ちょっとずつ歩こう";

			temp["description"] = "金の羽根４枚セット（＋クリスタル１コ）";

			temp["price"] = @"\300";

			// This entry alone has display set to 0.
			temp["display"] = "0";

			temp["wingnum"] = "4";

			temp["crystalnum"] = "1";

			temp["freepath"] = "0";



			tempData = new StoreData(temp);

			

			this.itemList.Add(tempData);



			temp = new Dictionary<string, object>();

			temp["item_id"] = "102";

			temp["product_id"] = set3;

			temp["title"] = "使わないともったいない";

			temp["description"] = "金の羽根15枚セット（＋クリスタル５コ）";

			temp["price"] = @"\1000";

			temp["display"] = "1";

			temp["wingnum"] = "15";

			temp["crystalnum"] = "5";

			temp["freepath"] = "0";



			tempData = new StoreData(temp);

			

			this.itemList.Add(tempData);



			temp = new Dictionary<string, object>();

			temp["item_id"] = "103";

			temp["product_id"] = set4;

			temp["title"] = "どーんといきます";

			temp["description"] = "金の羽根50枚セット（＋クリスタル20コ）";

			temp["price"] = @"\3000";

			temp["display"] = "1";

			temp["wingnum"] = "50";

			temp["crystalnum"] = "20";

			temp["freepath"] = "0";



			tempData = new StoreData(temp);

			

			this.itemList.Add(tempData);



			temp = new Dictionary<string, object>();

			temp["item_id"] = "104";

			temp["product_id"] = freepath;

			temp["title"] = "オズの国フリーパス！";

			temp["description"] = "不死鳥の羽根（＋クリスタル50コ）";

			temp["price"] = @"\4800";

			temp["display"] = "1";

			temp["wingnum"] = "0";

			temp["crystalnum"] = "50";

			temp["freepath"] = "1";



			tempData = new StoreData(temp);

			

			this.itemList.Add(tempData);



			temp = new Dictionary<string, object>();

			temp["item_id"] = "107";

			temp["product_id"] = one;

			temp["title"] = "どうしても１枚だけ";

			temp["description"] = "金の羽根１枚のみ";

			temp["price"] = @"\100";

			temp["display"] = "1";

			temp["wingnum"] = "1";

			temp["crystalnum"] = "0";

			temp["freepath"] = "0";



			tempData = new StoreData(temp);

			

			this.itemList.Add(tempData);



			temp = new Dictionary<string, object>();

			temp["item_id"] = "105";

			temp["product_id"] = cry1;

			temp["title"] = "クリスタル１コ";

			temp["description"] = "クリスタル１コ";

			temp["price"] = @"\200";

			temp["display"] = "1";

			temp["wingnum"] = "0";

			temp["crystalnum"] = "1";

			temp["freepath"] = "0";



			tempData = new StoreData(temp);

			

			this.itemList.Add(tempData);



			temp = new Dictionary<string, object>();

			temp["item_id"] = "106";

			temp["product_id"] = cry2;

			temp["title"] = "クリスタル５コ";

			temp["description"] = "クリスタル５コ";

			temp["price"] = @"\900";

			temp["display"] = "1";

			temp["wingnum"] = "0";

			temp["crystalnum"] = "5";

			temp["freepath"] = "0";



			tempData = new StoreData(temp);

			

			this.itemList.Add(tempData);



			// Setting both flags and Initialized makes GetProductInfo and callers polling
			// isCreateItemList behave as after a completed CheckProduct.
			this.isCheckProductList = true;

			this.isCreateItemList = true;

			this.state = State.Initialized;

		}



		/// <summary>
		/// Looks up one product in the store data held by MobaFramework. Returns null before the
		/// product list has been received, for a null or empty ID, or when the store has no such
		/// product; otherwise logs each field and returns the info. CheckProduct and PaymentProduct
		/// both call it.
		/// </summary>
		public FWProductInfo  GetProductInfo(string product_id)

		{
			DeviceConsole.Log("-OZ-:GetProductInfo " + nullCheckString(product_id));
			
			if(!this.isCheckProductList)

			{
				DeviceConsole.Log("-OZ-:!isCheckProductList");

				return null;

			}

			if(string.IsNullOrEmpty(product_id))

			{
				DeviceConsole.Log("-OZ-:string.IsNullOrEmpty(product_id)");
				
				return null;
				
			}

			FWProductInfo fwpi = MobaFramework.GetProductInfo(product_id);

			if(fwpi != null)

			{
				
				DeviceConsole.Log("-OZ-:productId:" + nullCheckString(fwpi.productId));
				DeviceConsole.Log("-OZ-:price:" + nullCheckString(fwpi.price));
				DeviceConsole.Log("-OZ-:priceLocale:" + nullCheckString(fwpi.priceLocale));
				DeviceConsole.Log("-OZ-:title:" + nullCheckString(fwpi.title));
				DeviceConsole.Log("-OZ-:description:" + nullCheckString(fwpi.description));


			}
			else
			{
				DeviceConsole.Log("-OZ-:GetProductInfo is null");

			}

			return fwpi;

		}



		/// <summary>
		/// Sets Initialized directly while leaving isCheckProductList false, so GetProductInfo
		/// still returns null afterwards.
		/// </summary>
		private void EditorCallGetProdictList()

		{

			this.state = State.Initialized;

		}



		#region IAndroidProductRequestCallback

		/// <summary>
		/// Expects the message to be a JSON array of product ID strings, which replaces
		/// productIDList; an empty message leaves the list as it was. The state is not changed
		/// here, so a CheckProduct wait needs OnProductRequestFinished to end.
		/// </summary>
		public void OnProductRequestSuccess(string message)

		{
			DeviceConsole.Log("-OZ-:OnProductRequestSuccess : " + nullCheckString(message));

			if(!string.IsNullOrEmpty(message))

			{
				actionMessage += addMessage(message);
				
				var temp = Json.Deserialize(message) as List<object>;

				this.productIDList  = new List<string>(temp.Cast<string>());
				
			}

		}

		

		public void OnProductRequestFailed(string message)

		{
			
			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnProductRequestFailed : " + nullCheckString(message));

			// Ends the product-list wait in CheckProduct with a failure.
			this.state = State.FailedInitialize;

		}


		/// <summary>
		/// Records the message only; the state stays Initializing.
		/// </summary>
		public void OnProductRequestInvalid(string message)

		{

			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnProductRequestInvalid : " + nullCheckString(message));

		}



		public void OnProductRequestResponceNull(string message)

		{

			actionMessage += addMessage(message);
			DeviceConsole.Log("OnProductRequestResponceNull : " + nullCheckString(message));

			// Handled the same as a failed request.
			this.state = State.FailedInitialize;

		}



		public void OnProductRequestNotId(string message)

		{

			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnProductRequestNotId : " + nullCheckString(message));

		}

		/// <summary>
		/// The only product callback that sets Initialized and isCheckProductList, which together
		/// let CheckProduct continue to shop_list.
		/// </summary>
		public void OnProductRequestFinished(string message)

		{

			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnProductRequestFinished : " + nullCheckString(message));

			this.state = State.Initialized;

			this.isCheckProductList = true;

		}



		/// <summary>
		/// Routes to the success handler, so this payload is parsed as a product-ID list rather
		/// than logged as a missing ID.
		/// </summary>
		public void onProductRequestNotId(string message)

		{

			this.OnProductRequestSuccess(message);

		}



		public void onProductRequestInvalid(string message)

		{

			this.OnProductRequestInvalid(message);

		}



		/// <summary>
		/// Stores the IDs and then marks the list finished, so this single callback completes the
		/// whole product-list phase.
		/// </summary>
		public void onProductRequestInfo(string message)

		{

			this.OnProductRequestSuccess(message);

			this.OnProductRequestFinished(message);

		}



		/// <summary>
		/// Overwrites actionMessage with the mapped exception text and raises ErrorForce; the state
		/// is not changed, so a CheckProduct wait still needs another callback.
		/// </summary>
		public void onProductRequestException(string message)

		{
			DeviceConsole.Log("-OZ-:onProductRequestException : " + nullCheckString(message));
			this.actionMessage = GetErrormessageByExceptionmessage(message);

			if(ErrorForce != null)
			{
				ErrorForce();
			}

		}



		#endregion



		#region IAndroidPaymentProductCallback



		/// <summary>
		/// Coroutine that starts a purchase for one product ID after clearing actionMessage. If
		/// MobaFramework returns false, the not-on-sale message is set and Error is raised.
		/// Otherwise it yields one frame and ends; the outcome arrives later through the payment
		/// callbacks.
		/// </summary>
		public IEnumerator PaymentProduct(string pid)

		{

			DeviceConsole.Log("-OZ-:PaymentProduct");

			this.state = State.PaymentStart;

			this.actionMessage = string.Empty;

			if(!MobaFramework.PaymentProduct(this.GetProductInfo(pid), this.gameObject))

			{
				DeviceConsole.Log("-OZ-:MobaFramework.PaymentProduct error");

				this.actionMessage += "このアイテムは\n販売していません";

				if(Error != null)
				{
					Error();
				}

				yield break;

			}



			yield return null;

		}



		/// <summary>
		/// Appends the bridge message and then a fixed cannot-purchase text, keeping both before
		/// Error is raised.
		/// </summary>
		public void OnCannotMakePayment(string message)

		{
			
			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnCannotMakePayment");
			this.state = State.CannotMakePayment;

			this.actionMessage += "購入手続きが\nできませんでした";

			if(Error != null)
			{
				Error();
			}

		}



		public void OnPaymentTransactionPurchasedRequestFailed(string message)

		{

			this.state = State.PaymentTransactionPurchasedRequestFailed;

	
			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnPaymentTransactionPurchasedRequestFailed : " + nullCheckString(message));

			// Replaces everything appended so far with the fixed delivery-pending text;
			// addActionMessage returns an empty string, so nothing from the bridge is kept.
			this.actionMessage = "購入は正常に完了しましたが、\nお渡しできなかったアイテム\n（羽根など）があります。\n通信状態を確認の上、\nメインメニュー、ショップ、\nゲーム、いずれかに\n移動してください。\n自動で情報の復元をします。" + addActionMessage(this.actionMessage);

			if(Error != null)
			{
				Error();
			}

		}



		public void OnPaymentTransactionCancel(string message)

		{

			this.state = State.PaymentTransactionCancel;

			
			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnPaymentTransactionCancel : " + nullCheckString(message));

			// The fixed cancellation text replaces the bridge message appended just above.
			this.actionMessage = "購入手続きが\nキャンセルされました";

			if(Error != null)
			{
				Error();
			}

		}



		/// <summary>
		/// Progress notice only; state and delegates are untouched.
		/// </summary>
		public void OnPaymentTransactionPurchasedPrepareRequest(string message)

		{

			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnPaymentTransactionPurchasedPrepareRequest : " + nullCheckString(message));

		}



		public void OnPaymentTransactionPurchasedPostRequest(string message)

		{

			// The success path of a purchase; raises ShowMessage instead of Error.
			this.state = State.PaymentTransactionPurchasedPostRequest;

	

			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnPaymentTransactionPurchasedPostRequest : " + nullCheckString(message));

			this.actionMessage = "購入手続きが\n完了しました";

			if(ShowMessage != null)
			{
				ShowMessage();
			}

		}



		public void OnPaymentTransactionStateFailed(string message)

		{

			this.state = State.PaymentTransactionStateFailed;


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnPaymentTransactionStateFailed : " + nullCheckString(message));

			// As with the other failure texts, the appended bridge message is dropped because
			// addActionMessage yields an empty string.
			this.actionMessage = "購入手続きに\n失敗しました" + addActionMessage(this.actionMessage);

			if(Error != null)
			{
				Error();
			}

		}



		public void OnPaymentTransactionPurchasing(string message)

		{

			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnPaymentTransactionPurchasing : " + nullCheckString(message));

		}



		/// <summary>
		/// The lowercase handlers to the end of this region forward to the capitalized ones above,
		/// except onPaymentTransactionPurchasedFinished, which only records the message.
		/// </summary>
		public void onPaymentTransactionPurchasedRequestFailed(string message)

		{

			this.OnPaymentTransactionPurchasedRequestFailed(message);

		}



		public void onPaymentTransactionPurchasedPrepareRequest(string message)

		{

			this.OnPaymentTransactionPurchasedPrepareRequest(message);

		}



		public void onPaymentTransactionPurchasedPostRequest(string message)

		{

			this.OnPaymentTransactionPurchasedPostRequest(message);

		}



		public void onPaymentTransactionPurchasedFinished(string message)

		{

			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:onPaymentTransactionPurchasedFinished : " + nullCheckString(message));

		}



		public void onPaymentTransactionCancel(string message)
		{
			this.OnPaymentTransactionCancel (message);
		}

		#endregion



		#region IAndroidStartBillingCallback



		public void onStartBillingSuccess(string message)

		{

			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:onStartBillingSuccess : " + nullCheckString(message));

		}



		/// <summary>
		/// Sets BillingItemAlreadyOwnerd and replaces the message with a prompt to restore purchase
		/// history before raising Error.
		/// </summary>
		public void onStartBillingItemAlreadyOwnerd(string message)

		{

			this.state = State.BillingItemAlreadyOwnerd;

			
			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:onStartBillingItemAlreadyOwnerd : " + nullCheckString(message));

			this.actionMessage = "このアイテムは購入済みです\nオプションの購入履歴の\n復元を行ってください。";

			if(Error != null)
			{
				Error();
			}

		}



		/// <summary>
		/// Same handling as the other exception callbacks: mapped text, then ErrorForce, with no
		/// state change.
		/// </summary>
		public void onStartBillingException(string message)

		{
			DeviceConsole.Log("-OZ-:onStartBillingException : " + nullCheckString(message));
			this.actionMessage = this.GetErrormessageByExceptionmessage(message);

			if(ErrorForce != null)
			{
				ErrorForce();
			}

		}



		#endregion



		#region IAndroidConsumeCallback



		/// <summary>
		/// Consume results only add to actionMessage; no state or delegate reacts to them.
		/// </summary>
		public void onConsumeSuccess(string message)

		{

			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:onConsumeSuccess : " + nullCheckString(message));

		}



		public void onConsumeFailed(string message)

		{

			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:onConsumeFailed : " + nullCheckString(message));

		}



		public void onConsumeException(string message)

		{
			
			DeviceConsole.Log("-OZ-:onConsumeException : " + nullCheckString(message));
			this.actionMessage = this.GetErrormessageByExceptionmessage(message);

			if(ErrorForce != null)
			{
				ErrorForce();
			}

		}



		#endregion



		#region IAndroidPaymentRestoreCallback



		/// <summary>
		/// Clears actionMessage before restoring, unlike Restore itself, which keeps whatever text
		/// is present.
		/// </summary>
		public void Restore_StoreKit()

		{

			DeviceConsole.Log("-OZ-:Restore_StoreKit");

			this.actionMessage = string.Empty;

			this.Restore();

		}



		/// <summary>
		/// Marks the state Restoreing before asking the bridge to restore, so a poller never sees
		/// an older state after this returns. The object is passed by its name, and false is passed
		/// as the second argument on every call in this class.
		/// </summary>
		public void Restore()

		{



			DeviceConsole.Log("-OZ-:MobaFramework.RestorePayments");


			this.state = State.Restoreing;

			MobaFramework.RestorePayments(this.gameObject.name, false);

		}



		public void OnRestoreTransactionPrepareRequest(string message)

		{

			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnRestoreTransactionPrepareRequest : " + nullCheckString(message));

		}



		public void OnRestoreTransactionPostRequest(string message)

		{


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnRestoreTransactionPostRequest : " + nullCheckString(message));

		}



		public void OnRestoreTransactionFailed(string message)

		{


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnRestoreTransactionFailed : " + nullCheckString(message));

			this.state = State.RestoreFailed;

			this.actionMessage = "購入情報の復元を自動で行いましたが、正常に終了しませんでした。\nお渡しできていない購入済み\nアイテム（羽根など）があります。\n通信状態を確認の上、\nメインメニュー、ショップ、ゲーム、いずれかに移動してください。\n自動で情報の復元をします。" + addActionMessage(this.actionMessage);

			if(Error != null)
			{
				Error();
			}

		}



		public void OnRestoreTransactionFinished(string message)

		{


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnRestoreTransactionFinished : " + nullCheckString(message));


			// Issues a further restore request with the same arguments and leaves the state as it
			// was; the restore wait in CheckProduct continues until a finished or failed callback
			// sets Restored or RestoreFailed.
			MobaFramework.RestorePayments(this.gameObject.name, false);

		}



		/// <summary>
		/// Records the message only; the state is not changed.
		/// </summary>
		public void OnRestoreCompletedTransactionsFailedWithError(string message)

		{


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnRestoreCompletedTransactionsFailedWithError : " + nullCheckString(message));

		}



		public void OnRestorePrepareRequest(string message)

		{


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnRestorePrepareRequest : " + nullCheckString(message));

		}



		public void OnRestorePostRequest(string message)

		{


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnRestorePostRequest : " + nullCheckString(message));

		}



		/// <summary>
		/// OnRestoreFailed, onRestoreFailed and onRestoreException all set RestoreFailed, replace
		/// the message with the same fixed retry text and raise Error; the restore exception does
		/// not go through GetErrormessageByExceptionmessage.
		/// </summary>
		public void OnRestoreFailed(string message)

		{


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnRestoreFailed : " + nullCheckString(message));

			this.state = State.RestoreFailed;

			this.actionMessage = "購入情報の復元を自動で行いましたが、正常に終了しませんでした。\nお渡しできていない購入済み\nアイテム（羽根など）があります。\n通信状態を確認の上、\nメインメニュー、ショップ、ゲーム、いずれかに移動してください。\n自動で情報の復元をします。" + addActionMessage(this.actionMessage);

			if(Error != null)
			{
				Error();
			}

		}



		/// <summary>
		/// One of the two callbacks that end a successful restore by setting Restored.
		/// </summary>
		public void OnRestoreFinished(string message)

		{


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:OnRestoreFinished : " + nullCheckString(message));

			this.state = State.Restored;

		}



		public void onRestorePrepareRequest(string message)

		{


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:onRestorePrepareRequest : " + nullCheckString(message));

		}



		public void onRestorePostRequest(string message)

		{


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:onRestorePostRequest : " + nullCheckString(message));

		}



		public void onRestoreFinished(string message)

		{


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:onRestoreFinished : " + nullCheckString(message));

			this.state = State.Restored;

		}



		public void onRestoreFailed(string message)

		{


			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:onRestoreFailed : " + nullCheckString(message));

			this.state = State.RestoreFailed;

			this.actionMessage = "購入情報の復元を自動で行いましたが、正常に終了しませんでした。\nお渡しできていない購入済み\nアイテム（羽根など）があります。\n通信状態を確認の上、\nメインメニュー、ショップ、ゲーム、いずれかに移動してください。\n自動で情報の復元をします。" + addActionMessage(this.actionMessage);

			if(Error != null)
			{
				Error();
			}
		}



		public void onRestoreException(string message)

		{
			
			actionMessage += addMessage(message);
			DeviceConsole.Log("-OZ-:onRestoreException : " + nullCheckString(message));

			this.state = State.RestoreFailed;

			this.actionMessage = "購入情報の復元を自動で行いましたが、正常に終了しませんでした。\nお渡しできていない購入済み\nアイテム（羽根など）があります。\n通信状態を確認の上、\nメインメニュー、ショップ、ゲーム、いずれかに移動してください。\n自動で情報の復元をします。" + addActionMessage(this.actionMessage);

			if(Error != null)
			{
				Error();
			}

		}



		#endregion



		#region IAndroidRestoreNumCallback



		/// <summary>
		/// Asks the bridge for the number of restorable items; the answer arrives in onRestoreNum
		/// or onRestorePaymentNumException, so callers poll for GetRestoreNumSuccess or
		/// GetRestoreNumError and then read actionMessage.
		/// </summary>
		public void GetRestoreItemNum()

		{


			this.state = State.GettingRestoreNum;

			

			DeviceConsole.Log("-OZ-:paymentMnanager GetRestoreItemNum");

			MobaFramework.GetRestoreItemNum(this.gameObject.name);

		}



		public void onRestoreNum(string message)

		{

			// The raw message itself is the result, replacing any earlier text rather than
			// appending to it.
			this.actionMessage = message;
			

			DeviceConsole.Log("-OZ-:paymentMnanager onRestoreNum : " + nullCheckString(message));

			this.state = State.GetRestoreNumSuccess;

		}



		public void onRestorePaymentNumException(string message)

		{

			// The exception text is kept unmapped, unlike the other exception callbacks.
			this.actionMessage = message;


			DeviceConsole.Log("-OZ-:paymentMnanager onRestorePaymentNumException : " + nullCheckString(message));

			this.state = State.GetRestoreNumError;

		}



		#endregion

		
		/// <summary>
		/// Maps a bridge exception message to display text. Only messages containing the
		/// service-response marker get a code, read from the final character alone via ToInt; every
		/// other message, and any code without a case, is returned unchanged. Example: a message
		/// ending in "code:3" gives 3 and the version-update text, while one ending in "code:2"
		/// falls to default and returns the message as is.
		/// </summary>
		private string GetErrormessageByExceptionmessage(string mess)
		{
			int errornum = -1;

			// A message without the marker keeps errornum at -1, which matches no case.
			if(mess.IndexOf("service response error code:") >= 0)
			{
				errornum = mess.Substring(mess.Length-1).ToInt();
			}

			
			switch(errornum)
			{
				
			default :
				
				return mess;
				
				case 0:
				return "成功";
				
				
			case 1:
				return "処理がキャンセルされました。";
				
			case 3:
				
				return "googlePlayのバージョンが\n古いため、\n処理が行えませんでした。\ngooglePlayのバージョンを\n新しくして、\nもう一度お試しください。";
				
				
			case 4:
				
				return "googlePlayの購入処理で\nエラーが発生しました。\n（ERR:4）";
				
			case 5:
				
				return "googlePlayの購入処理で\nエラーが発生しました。\n（ERR:5）";
				
			case 6:
				
				return "googlePlayの購入処理で\nエラーが発生しました。\n（ERR:6）";
				
			case 7:
				
				return "googlePlayの購入処理で\nエラーが発生しました。\n（ERR:7）";
				
			case 8:
				
				return "googlePlayの購入処理で\nエラーが発生しました。\n（ERR:8）";

			}
			
		}



		/// <summary>
		/// Turns a bridge message into one line of actionMessage: null or empty contributes
		/// nothing, anything else gets a trailing newline.
		/// </summary>
		private string addMessage(string mess)
		{
			if(string.IsNullOrEmpty(mess))
			{
				return string.Empty;
			}
			
			return mess + "\n";
		}
		
		/// <summary>
		/// Returns an empty string for any input, so the failure handlers' concatenations leave
		/// only their fixed text.
		/// </summary>
		private string addActionMessage(string act)
		{
			return string.Empty;
		}

		/// <summary>
		/// Used only for logging: shows "null" for null and empty strings alike, so log lines are
		/// never blank.
		/// </summary>
		private string nullCheckString(string mess)
		{
			if(string.IsNullOrEmpty(mess))
			{
				return "null";
			}
			
			return mess;
		}

	}

}
