// Stand-in for the platform SDK's native class and Google Play billing (Java side), reached
// through the Java bridge. Sign-in: a UUID made at first start and kept in a file beside
// persistentDataPath (the SDK's own storage, which the game's cache wipe does not reach); the
// request headers carry it as X-Device-UUID. Billing answers unpaid, always: the catalogue comes
// from Plugins/products.json, every purchase is cancelled, restore finds nothing. The Google-account
// handover calls answer "cancelled". Answers reach the game object named by the caller through
// UnityPlayer.UnitySendMessage, on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace NativePlugins
{
	[JavaClass("jp.co.obtazo.framework.unity.MobaFrameworkForUnity")]
	public class MobaFrameworkForUnity
	{
		public const string UUIDHeader = "X-Device-UUID";

		string baseHostpath;
		string uuid;
		string uuidFile;

		public static MobaFrameworkForUnity CreateInstance(object activity, string hostname, string version,
			string accessKeyCrypt, string accessKeyIv, string sharedKeyCrypt, string sharedKeyIv,
			string nmpidKeyCrypt, string nmpidKeyIv, string service, string accessGroup, string nmpidAccessGroup,
			string signature, bool logEnabled)
		{
			return new MobaFrameworkForUnity(hostname);
		}

		protected MobaFrameworkForUnity(string hostname)
		{
			baseHostpath = hostname != null && hostname.EndsWith("/server.php") ? hostname.Substring(0, hostname.Length - "/server.php".Length) : hostname;
			uuidFile = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "framework_uuid.txt");
			uuid = File.Exists(uuidFile) ? File.ReadAllText(uuidFile).Trim() : null;
			if (string.IsNullOrEmpty(uuid)) ResetUUID();
		}

		// Sign-in

		public string GetUUID() { return uuid; }
		public string GetSharedUUID() { return uuid; }
		public string GetNmpidUUID() { return uuid; }

		public string ResetUUID()
		{
			uuid = Guid.NewGuid().ToString();
			Directory.CreateDirectory(Path.GetDirectoryName(uuidFile));
			File.WriteAllText(uuidFile, uuid);
			return uuid;
		}

		public string MakeHeaders()
		{
			return JsonSerializer.Serialize(new Dictionary<string, string> { { UUIDHeader, uuid } });
		}

		// Host paths

		public bool SetupBaseHostpath() { return true; }
		public string GetBaseHostpath() { return baseHostpath; }
		public void SetBaseHostpath(string url) { baseHostpath = url; }
		// Sites are only needed for the SDK's own pages, which this device does not show.
		public void AddFrameworkSite(string url) { }
		public void UnbindGoogleService() { }
		// No other application is installed on this device.
		public bool IsMatchSignaturePackageName(string packageName, string signatureHash) { return false; }

		// Billing: unpaid, always

		static List<Dictionary<string, string>> Catalogue()
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Plugins", "products.json");
			return JsonSerializer.Deserialize<List<Dictionary<string, string>>>(File.ReadAllText(path));
		}

		public virtual bool RequestProductInfo(string itemType, string objectName)
		{
			List<string> ids = new List<string>();
			foreach (Dictionary<string, string> product in Catalogue()) ids.Add(product["productId"]);
			UnityPlayer.UnitySendMessage(objectName, "onProductRequestInfo", JsonSerializer.Serialize(ids));
			return true;
		}

		public virtual ProductInfo GetProductInfo(string productId)
		{
			foreach (Dictionary<string, string> product in Catalogue())
				if (product["productId"] == productId) return new ProductInfo(product);
			return null;
		}

		// The purchase starts, and the buyer cancels it: nothing is bought.
		public virtual bool PaymentProduct(object productInfo, string objectName)
		{
			ProductInfo product = productInfo as ProductInfo;
			if (product == null) return false;
			UnityPlayer.UnitySendMessage(objectName, "onPaymentTransactionCancel", product.getProductId());
			return true;
		}

		public virtual void RestorePayments(string objectName, bool forceRestore)
		{
			UnityPlayer.UnitySendMessage(objectName, "onRestoreFinished", "");
		}

		public virtual void RestoreItemNum(string objectName)
		{
			UnityPlayer.UnitySendMessage(objectName, "onRestoreNum", "0");
		}

		// Google-account handover: the account picker is cancelled.

		public void AuthnationGoogleAccountByUUID(string objectName, string account)
		{
			UnityPlayer.UnitySendMessage(objectName, "onAuthnationGoogleAccountByUUID", "cancelled");
		}

		public void AuthnationUUIDByGooleAccount(string objectName, string account)
		{
			UnityPlayer.UnitySendMessage(objectName, "onAuthnationUUIDByGoogleAccount", "cancelled");
		}

		public void IsRegistedGoogleAccountHandoverCode(string objectName, string account)
		{
			UnityPlayer.UnitySendMessage(objectName, "onIsRegistedGoogleAccountHandoverCode", "cancelled");
		}

		public void UnregistGoogleAccountHandover(string objectName, string account)
		{
			UnityPlayer.UnitySendMessage(objectName, "onUnregistGoogleAccountHandover", "cancelled");
		}

		public void ShowAccountPicker(string objectName, string pickerTitle)
		{
			UnityPlayer.UnitySendMessage(objectName, "onCacnelPickupGoogleAccount", "cancelled");
		}
	}

	// A store product as the native side hands it over; FWProductInfo reads it through its getters.
	public class ProductInfo
	{
		Dictionary<string, string> data;
		public ProductInfo(Dictionary<string, string> product) { data = product; }
		public string getProductId() { return data["productId"]; }
		public string getTitle() { return data["title"]; }
		public string getDescription() { return data["description"]; }
		public string getPrice() { return data["price"]; }
		public string getPriceLocale() { return data["price"]; }
	}
}
