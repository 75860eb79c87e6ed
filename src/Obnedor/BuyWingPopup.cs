/*
 * Prompts the player to buy a wing and forwards each choice to the UseWingOperation set by
 * InitParameter, which must be called before any button is pressed. Shop and Menu close the window
 * with a scale animation first; buying leaves the window open.
 */
using UnityEngine;


namespace Obnedor{
public class BuyWingPopup : MonoBehaviour
{
		private UseWingOperation UWO;
		private UIWindow window;
		void Awake ()
		{
				window = GetComponent<UIWindow> ();
		}

		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void InitParameter (UseWingOperation uwo)
		{
				this.UWO = uwo;
		}

		public void OnBuy ()
		{
				this.UWO.BuyOneWing ();
		}

		public void OnShop ()
		{
				this.window.Close (UIWindow.AnimationType.Scale);
				this.UWO.GotoShop ();
		}
		
		public void OnMenu ()
		{
				this.window.Close (UIWindow.AnimationType.Scale);
				this.UWO.GotoMenu ();
		}
}
}
