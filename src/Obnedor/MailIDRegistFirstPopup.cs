/*
 * Offers two choices for a given nmpid: open the old-handover popup through the callback object,
 * or mark the ID as registered in the system save data and go to the top menu.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
	public class MailIDRegistFirstPopup : MonoBehaviour
	{
		private const string PrefabPath = "Prefabs/Popup/MailIDRegistFirstPopup";
		
		private SceneBase sceneBase;
		
		public	string		nmpid = string.Empty;
		
		private GameObject	SendMessageGameObject = null;
		
		private void Start()
		{
		}
		
		public void OnOpenMailIDOldHandoverPopup()
		{
			// The callback gets one ArrayList of nmpid, an empty string and this popup's name, the
			// same literal that MailIDOldHandoverPopup compares return_popup with when routing
			// cancel.
			ArrayList popupParam = new ArrayList();
			popupParam.Add( nmpid );
			popupParam.Add( string.Empty );
			popupParam.Add( "MailIDRegistFirstPopup" );
			
			SendMessageGameObject.SendMessage("OpenMailIDOldHandOverPopup",popupParam);
		}
		
		public void OnOpenTopMenu()
		{
			DataManager dataMgr = DataManager.GetDataManager();
			SystemSaveData sysSD = dataMgr.systemSaveData;
			
			// The flags are set before "TopMenu" is sent, so its receiver already sees them.
			sysSD.SetNmpIDRegistFlg(true);
			sysSD.SetNmpIDLinkDispFlg(true);
			sysSD.SetNmpIDUnlinkFlg(false);
			
			SendMessageGameObject.SendMessage("TopMenu");
		}
		
		public static MailIDRegistFirstPopup Create()
		{
			MailIDRegistFirstPopup dialog = ObnedorTools.CreateFromResourcePrefabInParent<MailIDRegistFirstPopup>(PrefabPath, CommonManager.GetInstance().popupRoot);
			return dialog;
		}
		
		public void SetCallbackObject( GameObject obj ) { SendMessageGameObject = obj; }
	}
}
