/*
 * Takes one mail ID, checks that it is non-empty and matches the address pattern, and sends it as
 * a plain string to the callback object as "SendAccountPassReset". A failure shows a notice whose
 * OK reopens the popup with the typed text passed through nmpid.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Obnedor
{
	public class MailIDPassReissuePopup : MonoBehaviour
	{
		private const string PrefabPath = "Prefabs/Popup/MailIDPassReissuePopup";
		
		private SceneBase sceneBase;
		
		[SerializeField]
		protected UIInput	codeInput;
		
		public	string		nmpid = string.Empty;
		
		private GameObject	SendMessageGameObject = null;
		
		
		private void Start()
		{
			// Start puts a non-empty nmpid back into the input, which is how the reopened copy
			// keeps the entry.
			if( !nmpid.Equals( string.Empty ) )
			{
				codeInput.value = nmpid;
			}
		}
		
		public void OnMailIDPassReissueButton()
		{
			StartMailIDPassReissue();
		}
		
		/// <summary>
		/// Cancel sends "CheckMailID" to the callback object, which SetCallbackObject must have set
		/// first.
		/// </summary>
		public void OnCancelButton()
		{
			SendMessageGameObject.SendMessage("CheckMailID");
		}
		
		
		/// <summary>
		/// An empty field gives code 30, which has its own message; a pattern mismatch gives 10, so
		/// "user@example", which lacks a dotted ending, is reported as containing invalid
		/// characters.
		/// </summary>
		public void StartMailIDPassReissue()
		{
			bool ret = false;
			
			int checkNum = 0;
			
			if( !String.IsNullOrEmpty(codeInput.value) )
			{
				if ( Regex.IsMatch( codeInput.value, @"\A[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}\z", RegexOptions.IgnoreCase ) )
				{
					ret = true;
				}
				else
				{
					checkNum = 10;
				}
			}
			else
			{
				checkNum = 30;
			}
			
			if ( !ret)
			{
				OpenHandoverCodeNotEnteredPopup( checkNum );
			}
			else
			{
				SendMessageGameObject.SendMessage("SendAccountPassReset",codeInput.value);
			}
		}
		
		protected void OpenHandoverCodeNotEnteredPopup( int errorCheck )
		{
			string MessText;
			switch (errorCheck) {
			case 10:	MessText =  "[321400]使用できない文字が含まれています。よくご確認のうえ再入力をしてください。";	break;
			case 30:	MessText =  "[321400]ナイトメアIDが未入力です。\n再入力してください。";			break;
			default:	MessText =  "[321400]未入力の項目があります。\n再入力してください。";			break;
			}
			
			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts( "お知らせ", MessText );
			popup.SetMessColor(255, 255, 255, 255);
			popup.SetMessSizeWidth(360);
			popup.SetPivot( UIWidget.Pivot.Left );
			popup.SetButtonLeft( "ＯＫ", () => {
				MailIDPassReissuePopup dialog = Create();
				
				dialog.nmpid = codeInput.value;
				dialog.SetCallbackObject(SendMessageGameObject);
				
			} );
		}
		
		public static MailIDPassReissuePopup Create()
		{
			MailIDPassReissuePopup dialog = ObnedorTools.CreateFromResourcePrefabInParent<MailIDPassReissuePopup>(PrefabPath, CommonManager.GetInstance().popupRoot);
			return dialog;
		}
		
		public void SetCallbackObject( GameObject obj ) { SendMessageGameObject = obj; }
	}
}
