/*
 * Explains invitations. OK runs the action set with SetCallBack, if there is one, and GoSite opens
 * the wallpaper guide page only when CommonManager.TryConnect returns true.
 */
using UnityEngine;

namespace Obnedor
{
	public class InvitationExplainPopup : MonoBehaviour {
		
		private System.Action CallBack = null;
		
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		public void SetCallBack( System.Action cb )
		{
			this.CallBack = cb;
		}
		
		public void OnOK()
		{
			if ( this.CallBack != null )
			{
				this.CallBack();
			}
		}
		
		public void GoSite() {
		  if (global::CommonManager.TryConnect())
		  {
		  	Application.OpenURL( DataManager.URL_UserGuideWallPaper );
		  }
		}
	}
}
