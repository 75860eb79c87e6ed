/*
 * Lets a user enter a mail ID and a handover code, checks them, and sends both to the callback
 * object as "SendHandoverAccountRegist". Start switches between two display objects depending on
 * whether nmpid was given, and uses nmpid both as the shown label and as the prefilled input.
 * return_popup decides where cancel leads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;

namespace Obnedor
{
	public class MailIDOldHandoverPopup : MonoBehaviour
	{
		private const string PrefabPath = "Prefabs/Popup/MailIDOldHandoverPopup";
		
		private SceneBase sceneBase;
		
		[SerializeField]
		private GameObject	regist_display;
		[SerializeField]
		private GameObject	unregist_display;
		
		[SerializeField]
		protected UIInput	mailidInput;
		[SerializeField]
		protected UIInput	handovercodeInput;
		[SerializeField]
		protected UILabel	nmpidLabel;
		
		/// <summary>
		/// Compared with the literal "MailIDRegistFirstPopup" in OnCancelButton; any other value,
		/// empty included, sends cancel to "CheckMailID".
		/// </summary>
		public	string		return_popup = string.Empty;
		
		public	string		nmpid = string.Empty;
		public	string		input_passCode = string.Empty;
		
		private GameObject	SendMessageGameObject = null;
		
		
		private void Start()
		{
			if( !nmpid.Equals( string.Empty ) )
			{
				nmpidLabel.text      = nmpid;
				mailidInput.value    = nmpid;
				
				regist_display.SetActive(true);
				unregist_display.SetActive(false);
			}
			else
			{
				regist_display.SetActive(false);
				unregist_display.SetActive(true);
			}
			
			if( !input_passCode.Equals( string.Empty ) )
			{
				handovercodeInput.value = input_passCode;
			}
		}
		
		public void OnMailIDRegistButton()
		{
			SendMessageGameObject.SendMessage("OpenMailIDRegistPopup");
		}
		
		public void OnStartOldHandovercode()
		{
			StartOldHandovercode();
		}
		
		public void OnCancelButton()
		{
			if( return_popup == "MailIDRegistFirstPopup" )
			{
				SendMessageGameObject.SendMessage("OpenMailIDRegistFirstPopup",nmpid);
			}
			else
			{
				SendMessageGameObject.SendMessage("CheckMailID");
			}
		}
		
		/// <summary>
		/// Codes in check order: either field empty 39, label mismatch 43, a code of 8 or fewer
		/// characters 41, CheckStrType failing 42, and a mail ID not matching the address pattern
		/// 10. The handover code itself is never matched against any pattern.
		/// </summary>
		private void StartOldHandovercode()
		{
			bool ret = false;
			
			int checkNum = 0;
			
			if( !String.IsNullOrEmpty(mailidInput.value) &&
				!String.IsNullOrEmpty(handovercodeInput.value) )
			{
				// The typed mail ID must equal the label text exactly, case included; Start fills
				// that label from nmpid, and a mismatch gives 43.
				if ( nmpidLabel.text == mailidInput.value )
				{
					// Longer than 8 means at least 9 characters, so "abcd-efgh", hyphen included,
					// is exactly 9 and passes.
					if( handovercodeInput.value.Length > 8 )
					{
						if( ObnedorTools.CheckStrType(handovercodeInput.value, true) )
						{
							if ( Regex.IsMatch( mailidInput.value, @"\A[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}\z", RegexOptions.IgnoreCase ) )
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
							checkNum = 42;
						}
					}
					else
					{
						checkNum = 41;
					}
				}
				else
				{
					checkNum = 43;
				}
			}
			else
			{
				checkNum = 39;
			}
			
			if ( !ret)
			{
				OpenHandoverCodeNotEnteredPopup( checkNum );
			}
			else
			{
				ArrayList postParam = new ArrayList();
				postParam.Add( mailidInput.value );
				postParam.Add( handovercodeInput.value );
				
				SendMessageGameObject.SendMessage("SendHandoverAccountRegist",postParam);
			}
		}
		
		protected void OpenHandoverCodeNotEnteredPopup( int errorCheck )
		{
			string MessText;
			switch (errorCheck) {
			case 10:	MessText =  "[321400]使用できない文字が含まれています。よくご確認のうえ再入力をしてください。";	break;
			case 39:	MessText =  "[321400]未入力の項目があります。\n再入力してください。";			break;
			case 41:	MessText =  "[321400]引き継ぎコードが短すぎます。\n半角英数字9文字で入力してください。\n(xxxx-xxxx)";			break;
			case 42:	MessText =  "[321400]引き継ぎコードには全角文字を使わないでください。";			break;
			case 43:	MessText =  "[321400][FF0000] ナイトメアIDが違います。[-]\n\n登録済のナイトメアIDを入力してください。";			break;
			default:	MessText =  "[321400]未入力の項目があります。\n再入力してください。";			break;
			}
			
			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts( "お知らせ", MessText );
			popup.SetMessColor(255, 255, 255, 255);
			popup.SetMessSizeWidth(360);
			popup.SetPivot( UIWidget.Pivot.Left );
			// Unlike the other popups, OK writes the new instance's inputs directly and also
			// passes return_popup and nmpid. Because Start runs afterwards, a non-empty nmpid
			// replaces the copied mail ID with nmpid, while input_passCode stays empty, so the
			// copied code is kept.
			popup.SetButtonLeft( "ＯＫ", () => {
				MailIDOldHandoverPopup dialog = Create();
				
				dialog.mailidInput.value = mailidInput.value;
				dialog.handovercodeInput.value = handovercodeInput.value;
				dialog.return_popup = return_popup;
				dialog.nmpid = nmpid;
				dialog.SetCallbackObject(SendMessageGameObject);
				
			} );
		}
		
		public static MailIDOldHandoverPopup Create()
		{
			MailIDOldHandoverPopup dialog = ObnedorTools.CreateFromResourcePrefabInParent<MailIDOldHandoverPopup>(PrefabPath, CommonManager.GetInstance().popupRoot);
			return dialog;
		}
		
		public void SetCallbackObject( GameObject obj ) { SendMessageGameObject = obj; }

	}
}
