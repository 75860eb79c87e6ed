/*
 * Fills one shop listing: a product image chosen by item ID, the price text with an optional
 * slashed normal price, and a sold-out mark.
 */
using UnityEngine;

namespace	Obnedor
{
	public class	ShopItem : MonoBehaviour
	{
		// 商品IDと表示される商品画像
		private	enum	ShopItemID
		{
			Wing20		= 100,
			Wing80		= 101,
			Wing300		= 102,
			Wing1000	= 103,
			Wing2000	= 104,
			Wing5000	= 105,
			Wing12000	= 106,
		};

		[SerializeField]	GameObject				PriceSlash;
		[SerializeField]	GameObject[]			PartsID;
		[SerializeField]	UILabel					PRICE;
		[SerializeField]	GameObject				SoldOut;

		// Use this for initialization
		void Start ()
		{
		
		}
	
		// Update is called once per frame
		void Update ()
		{
		
		}
		// 販売商品の通常価格を適用。商品IDが100番台だった時に。
		public	bool	SetParameters(int ItemID , string _now_price , string _normal_price , bool bSoldOut)
		{
			// Null prices return false before any object is touched, so the previous display
			// stays.
			if ( _now_price == null )
				return false;
			if ( _normal_price == null )
				return false;

			// Every image and the sold-out mark are hidden first, so a reused item keeps no stale
			// state.
			foreach( GameObject ObjSet in PartsID )
				ObjSet.SetActive (false);
			SoldOut.SetActive (false);

			// IDs 100 to 106 map to PartsID[0] to PartsID[6], so the array needs at least seven
			// entries; any other ID leaves every image hidden.
			switch( ItemID )
			{
			case (int)ShopItemID.Wing20:
				PartsID[0].SetActive (true);
				break;
			case (int)ShopItemID.Wing80:
				PartsID[1].SetActive (true);
				break;
			case (int)ShopItemID.Wing300:
				PartsID[2].SetActive (true);
				break;
			case (int)ShopItemID.Wing1000:
				PartsID[3].SetActive (true);
				break;
			case (int)ShopItemID.Wing2000:
				PartsID[4].SetActive (true);
				break;
			case (int)ShopItemID.Wing5000:
				PartsID[5].SetActive (true);
				break;
			case (int)ShopItemID.Wing12000:
				PartsID[6].SetActive (true);
				break;
			}

			// Example: normal "120" and now "100" give "120\n100" with the slash shown; an empty
			// normal price shows the current price alone.
			if(_normal_price.Length>0){
				PRICE.text = _normal_price + "\n" + _now_price;
				PriceSlash.SetActive(true);
			} else {
				PRICE.text = _now_price;
				PriceSlash.SetActive(false);
			}

			if (bSoldOut) {
				SoldOut.SetActive(true);
			}
			return true;
		}
	}
}
