/*
 * A two-button dialog. Each SetButton call stores the label text, an action and a close animation
 * type for one button, and records which buttons are live in the bits of ButtonNum: 1 for left, 2
 * for right. Update watches for the back key and applies a pending CloseWindow request. When only
 * one button is live, Update moves both button roots to x = 0 so the visible one is centered.
 * Create and CreateMini stop the indicator, spawn a prefab under the popup root and return the
 * TwoButtonPopup component found on it.
 */
using UnityEngine;

namespace Obnedor
{
	public class EpisodePopup : MonoBehaviour {
		private const string PrefabPath = "Prefabs/Popup/EpisodePopup";
		
		private UIWindow window = null;
		
		[SerializeField]
		private UILabel Title;
		[SerializeField]
		private UILabel Mess;
		[SerializeField]
		private UILabel SubTitle;
		[System.Serializable]
		public class ButtonInformation{
			public GameObject RootObject;
			public UILabel Text;
			public System.Action CallBack;
		}
		[SerializeField]
		private ButtonInformation LeftButton;
		[SerializeField]
		private ButtonInformation RightButton;
		public UIButtonWindowClosedToMessage2 leftCloseWindow;
		public UIButtonWindowClosedToMessage2 rightCloseWindow;
		private int ButtonNum;
		
		private bool forceClose = false;
		private bool checkEscape = true;
	
		// Use this for initialization
		void Start () {
			window = this.GetComponent<UIWindow>();
			
			if ( this.forceClose )
			{
				window.Close();
			}
		}
		
		// Update is called once per frame
		void Update () {
			if ( this.checkEscape && InputHelper.IsBackKey(false) )
			{
				this.OnBackKey();
			}
		
			if ( this.forceClose )
			{
				window.Close();
			}
			
			// ButtonNum 1 or 2 means exactly one button is set. At 3 or 0 the buttons keep their
			// prefab positions.
			if ( this.ButtonNum == 1 || this.ButtonNum == 2 )
			{
				// 追加のボタンOFFのとき
				var localPos = this.LeftButton.RootObject.transform.localPosition;
				this.LeftButton.RootObject.transform.localPosition = new Vector3( 0, localPos.y, localPos.z );
				localPos     = this.RightButton.RootObject.transform.localPosition;
				this.RightButton.RootObject.transform.localPosition = new Vector3( 0, localPos.y, localPos.z );
			}
		}
		
		public void SetTexts( string title, string mess )
		{
			this.SetTexts( title, mess, false );
		}
		
		public void SetTexts( string title, string mess, bool bWhiteText )
		{
			Title.text = title;
			// Passing false leaves the message color as it is; it does not reset it.
			if( bWhiteText ) Mess.color = new Color(1,1,1);
			Mess.text = mess;
		}
		
		public void SetTexts( string title, string subTitle, string mess )
		{
			Title.text = title;
			SubTitle.text = subTitle;
			Mess.text = mess;
		}
		
		public void SetButtonLeft( string text, System.Action callBack )
		{
			SetButtonLeft( text, callBack, UIWindow.AnimationType.Scale );
		}
		
		public void SetButtonLeft( string text, System.Action callBack, UIWindow.AnimationType type )
		{
			if ( callBack == null)
			{
				this.LeftButton.RootObject.SetActive(false);
				this.LeftButton.CallBack = null;
				// Clears bit 1; for example, 3 & 2147483646 = 2, which leaves only the right
				// button flagged.
				this.ButtonNum &= 2147483646;
			}else{
				this.LeftButton.RootObject.SetActive(true);
				this.LeftButton.CallBack = callBack;
				this.LeftButton.Text.text = text;
				this.ButtonNum |= 1;
			}
			// Applied whether or not the button is shown, so the latest call decides the animation
			// type.
			leftCloseWindow.closeAnimationType = type;
		}
	
		public void SetButtonRight( string text, System.Action callBack )
		{
			SetButtonRight( text, callBack, UIWindow.AnimationType.Scale );
		}
		
		public void SetButtonRight( string text, System.Action callBack, UIWindow.AnimationType type )
		{
			if ( callBack == null)
			{
				this.RightButton.RootObject.SetActive(false);
				this.RightButton.CallBack = null;
				// Clears bit 2; for example, 3 & 2147483645 = 1.
				this.ButtonNum &= 2147483645;
			}else{
				this.RightButton.RootObject.SetActive(true);
				this.RightButton.CallBack = callBack;
				this.RightButton.Text.text = text;
				this.ButtonNum |= 2;
			}
			rightCloseWindow.closeAnimationType = type;
		}
	
		public void OnLeftButton() {
			if ( LeftButton.CallBack != null )
			{
				LeftButton.CallBack();
			}
		}
	
		public void OnRightButton() {
			if ( RightButton.CallBack != null )
			{
				RightButton.CallBack();
			}
		}
		
		private void OnBackKey()
		{
			if ( window != null )
			{
				// The right action wins. When both buttons are set, the back key runs only the
				// right action.
				if ( RightButton.CallBack != null )
				{
					window.onCloseFinish += (go) =>
					{
						this.RightButton.CallBack();
						this.RightButton.CallBack = null;
					};
				}else
				if ( LeftButton.CallBack != null )
				{
					window.onCloseFinish += (go) =>
					{
						this.LeftButton.CallBack();
						this.LeftButton.CallBack = null;
					};
				}
			}
			
			// Stops further back-key checks, so later frames do not add more close handlers.
			this.checkEscape = false;
			
			window.Close();
		}
		
		public static TwoButtonPopup Create()
		{
			Indicator.Stop();
			// Callers receive the TwoButtonPopup on the spawned prefab and set it up through that
			// type.
			TwoButtonPopup popup = ObnedorTools.CreateFromResourcePrefabInParent<TwoButtonPopup>(PrefabPath, global::CommonManager.GetInstance().popupRoot);
			return popup;
		}

		public static TwoButtonPopup CreateMini()
		{
			Indicator.Stop();
			TwoButtonPopup popup = ObnedorTools.CreateFromResourcePrefabInParent<TwoButtonPopup>("Prefabs/Popup/EpisodePopupMini", global::CommonManager.GetInstance().popupRoot);
			return popup;
		}
		
		public void CloseWindow()
		{
			this.forceClose = true;
		}
		
		public void SetMessagePivot( UIWidget.Pivot pivot )
		{
			Mess.pivot = pivot;
		}
	}
}
