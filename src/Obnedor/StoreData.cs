/*
 * Holds one shop product, read from a key/value dictionary; a key that is absent leaves its
 * default (null string, zero int). The key "freepath" fills freepass, and "link_item_id" fills
 * linkProductID. OverridePrice later swaps in the store-supplied price, title and description when
 * the product IDs match, or marks the product invalid when no store info is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obnedor
{
public class StoreData
{
	public string itemID {get; private set;}
	
	public string productID {get; private set;}
	
	public string linkProductID {get; private set;}
	
	public int wingNum {get; private set;}
	
	public int crystalNum {get; private set;}

	public int freepass {get; private set;}
	
	public string price {get; private set;}
	
	public string title {get; private set;}
	
	public string description {get; private set;}

	public int display {get; private set;}

	public bool productValid{get; private set;}

	public StoreData( Dictionary<string,object> data )
	{
		if( data.ContainsKey("item_id") ){
			itemID = data["item_id"].ToString();
		}
		
		if( data.ContainsKey("product_id") ){
			productID = data["product_id"].ToString();
		}
		
		if( data.ContainsKey("link_item_id") ){
			linkProductID = data["link_item_id"].ToString();
		}
		
		if( data.ContainsKey("wingnum") ){
			wingNum = data["wingnum"].ToInt();
		}
		
		if( data.ContainsKey("crystalnum") ){
			crystalNum = data["crystalnum"].ToInt();
		}
		
		if( data.ContainsKey("freepath") ){
			freepass = data["freepath"].ToInt();
		}

		if( data.ContainsKey("price") ){
			price = data["price"].ToString();
		}
		
		if( data.ContainsKey("title") ){
			title = data["title"].ToString();
		}
		
		if( data.ContainsKey("description") ){
			description = data["description"].ToString();
		}

		if( data.ContainsKey("display") ){
            display = data["display"].ToInt();
		}
        
        // Each new product starts valid, and only OverridePrice with null clears this flag.
        productValid = true;
	}

	public void OverridePrice( FWProductInfo fwpi )
	{
		if( fwpi == null )
		{
			productValid = false;
			return;
		}
		
		string pid = fwpi.productId;
		// When the IDs differ, every field keeps its parsed value.
		if( pid.CompareTo( productID ) == 0 )
		{
			// GooglePlay
			string gp = string.Empty + fwpi.priceLocale ;
			if( gp.Length>0 )
			{
				price = gp;
			}

			// An empty store title or description keeps the parsed value.
			if( fwpi.title.Length > 0 )
			{
				title = fwpi.title;
			}

			if( fwpi.description.Length > 0 )
			{
				description = fwpi.description;
			}
		}
	}
}

}
