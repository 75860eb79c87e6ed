/*
 * Shows a given mail ID and offers two actions, each sending that same nmpid string to the
 * callback object under a different message name: "SendHandoverAutoRegist" or
 * "SendAccountLinkset".
 */
using UnityEngine;
using System;

namespace Obnedor
{
	public class MailIDLinksetPopup : MonoBehaviour
	{
		private const string PrefabPath = "Prefabs/Popup/MailIDLinksetPopup";
		
		private SceneBase sceneBase;
		
		[SerializeField]
		protected UILabel	NmpidLabel;
		
		public	string		nmpid = string.Empty;
		
		private GameObject	SendMessageGameObject = null;
		
		private void Start()
		{
			// An empty nmpid leaves the label with its prefab text, yet both buttons still send
			// the empty string.
			if( !nmpid.Equals( string.Empty ) )
			{
				NmpidLabel.text = nmpid;
			}
		}
		
		public void OnStartMailIDHandover()
		{
			StartMailIDHandover();
		}
		
		public void OnStartOverwriteMailID()
		{
			StartOverwriteMailID();
		}
		
		private void StartMailIDHandover()
		{
			SendMessageGameObject.SendMessage("SendHandoverAutoRegist",nmpid);
		}
		
		private void StartOverwriteMailID()
		{
			SendMessageGameObject.SendMessage("SendAccountLinkset",nmpid);
		}
		
		public static MailIDLinksetPopup Create()
		{
			MailIDLinksetPopup dialog = ObnedorTools.CreateFromResourcePrefabInParent<MailIDLinksetPopup>(PrefabPath, CommonManager.GetInstance().popupRoot);
			return dialog;
		}
		
		public void SetCallbackObject( GameObject obj ) { SendMessageGameObject = obj; }
	}
}
