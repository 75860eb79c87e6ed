/*
 * A one-button popup whose left button runs a stored action. The back key, or
 * OnCloseAndLeftButton, closes the UIWindow and delays that action until the close animation
 * finishes. Create stops the indicator and spawns the popup under the common popup root.
 * CloseWindow only sets a flag, and Start or the next Update does the actual close, so it works
 * even before the window component has been fetched.
 */
using UnityEngine;

namespace Obnedor
{
	public class EpisodeOpenPopup : MonoBehaviour {
		private const string PrefabPath = "Prefabs/Popup/EpisodeOpenPopup";
		
		private UIWindow window = null;
		
		[SerializeField]
		private UILabel Title;
		[SerializeField]
		private UILabel Mess;
		[System.Serializable]
		public class ButtonInformation{
			public GameObject RootObject;
			public UILabel Text;
			public System.Action CallBack;
		}
		[SerializeField]
		private ButtonInformation LeftButton;
		private int ButtonNum;
		
		/// <summary>
		/// Cleared once a close is under way, so a back key that is still held on later frames does
		/// not start the close again.
		/// </summary>
		private bool autoEscapeCheck = true;
		
		private bool forceClose	= false;

		// Use this for initialization
		void Start () {
			window = this.GetComponent<UIWindow>();
			if ( forceClose )
			{
				window.Close();
			}
		}
		
		// Update is called once per frame
		void Update () {
			if ( autoEscapeCheck && InputHelper.IsBackKey(false) )
			{
				this.OnCloseAndLeftButton();
			}
			
			if ( forceClose )
			{
				window.Close();
			}
		}
		
		public void SetButtonLeft( string text, System.Action callBack )
		{
			if ( callBack == null)
			{
				LeftButton.RootObject.SetActive(false);
				LeftButton.CallBack = null;
				// Clears the lowest bit that the |= 1 below sets; for example, 3 becomes 2.
				ButtonNum &= 2147483646;
				return;
			}
			LeftButton.RootObject.SetActive(true);
			LeftButton.CallBack = callBack;
			LeftButton.Text.text = text;
			ButtonNum |= 1;
		}

		public void SetButtonLeft( string text )
		{
			// The empty lambda is non-null, so the button is shown but clicking it runs nothing.
			SetButtonLeft( text, () =>
			{
			});
		}

		public void OnLeftButton() {
			if ( LeftButton.CallBack != null )
			{
				LeftButton.CallBack();
			}
		}
		
		public void OnCloseAndLeftButton()
		{
			if ( window != null )
			{
				if ( LeftButton.CallBack != null )
				{
					// The callback is nulled after it runs, so a later onCloseFinish cannot run it
					// a second time.
					window.onCloseFinish += (go) =>
					{
						this.LeftButton.CallBack();
						this.LeftButton.CallBack = null;
					};
				}
			}
			
			autoEscapeCheck = false;
			
			window.Close();
		}

		public void SetAutoEscapeCheck(bool flag)
		{
			autoEscapeCheck = flag;
		}

		public static EpisodeOpenPopup Create()
		{
			Indicator.Stop();
            EpisodeOpenPopup popup = ObnedorTools.CreateFromResourcePrefabInParent<EpisodeOpenPopup>(PrefabPath, global::CommonManager.GetInstance().popupRoot);
			return popup;
		}
		
		public void CloseWindow()
		{
			forceClose = true;
		}
	}
}
