// Stand-in for the platform SDK: FWProductInfo, a store product read from the native product
// object (the one GetProductInfo returns). Its strings are never null.
using UnityEngine;

public class FWProductInfo
{
	public AndroidJavaObject javaInfo;
	public string productId;
	public string price;
	public string priceLocale;
	public string title;
	public string description;

	public FWProductInfo(AndroidJavaObject info)
	{
		javaInfo = info;
		productId = Read("getProductId");
		price = Read("getPrice");
		priceLocale = Read("getPriceLocale");
		title = Read("getTitle");
		description = Read("getDescription");
	}

	string Read(string getter)
	{
		return javaInfo == null ? "" : (javaInfo.Call<string>(getter) ?? "");
	}
}
