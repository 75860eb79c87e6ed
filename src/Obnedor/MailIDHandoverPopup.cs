/*
 * Collects a mail ID and a password, validates them, and on success sends both to the callback
 * object as "SendHandoverMailRegist". On failure it shows a notice whose OK reopens a fresh copy,
 * prefilled through its public fields.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;

namespace Obnedor
{
	public class MailIDHandoverPopup : MonoBehaviour
	{
		private const string PrefabPath = "Prefabs/Popup/MailIDHandoverPopup";
		
		private SceneBase sceneBase;
		
		[SerializeField]
		protected UIInput	codeInput;
		[SerializeField]
		protected UIInput	passInput;
		
		/// <summary>
		/// Read only in Start to prefill the inputs, so set them on a new instance before its first
		/// frame.
		/// </summary>
		public	string		nmpid = string.Empty;
		public	string		input_password = string.Empty;
		
		private GameObject	SendMessageGameObject = null;
		
		
		private void Start()
		{
			if( !nmpid.Equals( string.Empty ) )
			{
				codeInput.value = nmpid;
			}
			
			if( !input_password.Equals( string.Empty ) )
			{
				passInput.value = input_password;
			}
		}
		
		public void OnStartMailIDHandover()
		{
			StartMailIDHandover();
		}
		
		/// <summary>
		/// Cancel hands control back by sending "OnHandOverButton" to the callback object.
		/// </summary>
		public void OnCancelButton()
		{
			SendMessageGameObject.SendMessage("OnHandOverButton");
		}
		
		/// <summary>
		/// Codes in check order: an empty field (30 when the mail ID is empty, otherwise 31), a
		/// password under 6 characters 21, CheckStrType failing 23, CheckPassCode failing 22, and a
		/// mail ID not matching the address pattern 10.
		/// </summary>
		private void StartMailIDHandover()
		{
			bool ret = false;
			
			int checkNum = 0;
			
			if( !String.IsNullOrEmpty(codeInput.value) &&
				!String.IsNullOrEmpty(passInput.value) )
			{
				if( passInput.value.Length >= 6 )
				{
					if( ObnedorTools.CheckStrType(passInput.value, true) )
					{
						if( ObnedorTools.CheckPassCode( passInput.value ) )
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
							checkNum = 22;
						}
					}
					else
					{
						checkNum = 23;
					}
				}
				else
				{
					checkNum = 21;
				}
			}
			else
			{
				// Codes 30 and 31 have no case in OpenHandoverCodeNotEnteredPopup below, so both
				// show the default empty-field message.
				if ( String.IsNullOrEmpty(codeInput.value) )
				{
					checkNum = 30;
				}
				else
				{
					checkNum = 31;
				}
			}
			
			if ( !ret)
			{
				OpenHandoverCodeNotEnteredPopup( checkNum );
			}
			else
			{
				// Arguments go as one ArrayList, mail ID first and password second.
				ArrayList postParam = new ArrayList();
				postParam.Add( codeInput.value );
				postParam.Add( passInput.value );
				
				SendMessageGameObject.SendMessage("SendHandoverMailRegist",postParam);
			}
		}
		
		protected void OpenHandoverCodeNotEnteredPopup( int errorCheck )
		{
			string MessText;
			switch (errorCheck) {
			case 10:	MessText =  "[321400]使用できない文字が含まれています。よくご確認のうえ再入力をしてください。";	break;
			case 39:	MessText =  "[321400]未入力の項目があります。\n再入力してください。";			break;
			case 21:	MessText =  "[321400]パスワードが短すぎます。\nパスワードは6文字以上としてください。";	break;
			case 22:	MessText =  "[321400]パスワードに不正な文字が使われています。\nパスワードは半角英数記号としてください。";	break;
			case 23:	MessText =  "[321400]パスワードには全角文字を使わないでください。";			break;
			case 24:	MessText =  "[321400]新しいアドレスが現在のアドレスと同じです。\n変更後のアドレスを入力してください。";			break;
			default:	MessText =  "[321400]未入力の項目があります。\n再入力してください。";			break;
			}
			
			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts( "お知らせ", MessText );
			popup.SetMessColor(255, 255, 255, 255);
			popup.SetMessSizeWidth(360);
			popup.SetPivot( UIWidget.Pivot.Left );
			popup.SetButtonLeft( "ＯＫ", () => {
				MailIDHandoverPopup dialog = Create();
				
				dialog.nmpid			= codeInput.value;
				dialog.input_password	= passInput.value;
				dialog.SetCallbackObject(SendMessageGameObject);
				
			} );
		}
		
		public static MailIDHandoverPopup Create()
		{
			MailIDHandoverPopup dialog = ObnedorTools.CreateFromResourcePrefabInParent<MailIDHandoverPopup>(PrefabPath, CommonManager.GetInstance().popupRoot);
			return dialog;
		}
		
		public void SetCallbackObject( GameObject obj ) { SendMessageGameObject = obj; }
	}
}
