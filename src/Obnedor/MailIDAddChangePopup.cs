/*
 * Collects the current mail ID, a new one and a password, validates them in a fixed order, then
 * shows either an error notice or a confirmation before asking the callback object to submit the
 * change. Entries survive between popups by handing them to a fresh instance: both the notice's OK
 * and the confirmation's "no" create a new popup, copy the three inputs into its public fields and
 * pass on the callback object, and Start copies any non-empty field back into its input. Every
 * outgoing action is a SendMessage by name to the object set through SetCallbackObject.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;

namespace Obnedor
{
	public class MailIDAddChangePopup : MonoBehaviour
	{
		private const string PrefabPath = "Prefabs/Popup/MailIDAddChangePopup";
		
		private SceneBase sceneBase;
		
		[SerializeField]
		protected UIInput	oldMailID;
		[SerializeField]
		protected UIInput	newMailID;
		[SerializeField]
		protected UIInput	password;
		
		/// <summary>
		/// These prefill values are read only once, in Start, so they must be set right after
		/// Create and before the new instance's first frame.
		/// </summary>
		public	string		nmpid			= string.Empty;
		public	string		new_nmpid		= string.Empty;
		public	string		input_password	= string.Empty;
		
		private GameObject	SendMessageGameObject = null;
		
		

		private void Start()
		{
			if( !nmpid.Equals( string.Empty ) )
			{
				oldMailID.value = nmpid;
			}
			
			if( !new_nmpid.Equals( string.Empty ) )
			{
				newMailID.value = new_nmpid;
			}
			
			if( !input_password.Equals( string.Empty ) )
			{
				password.value = input_password;
			}
		}
		
		public void OnMailIDAddChangeButton()
		{
			StartMailIDAddChange();
		}
		
		public void OnCancelButton()
		{
			// Cancel asks the callback object to run its "CheckMailID" handler; no input is
			// cleared here.
			SendMessageGameObject.SendMessage("CheckMailID");
		}
		
		
		/// <summary>
		/// Checks stop at the first failure, and each failure sets a code: any empty field gives
		/// 39, old equal to new 24, a password under 6 characters 21, CheckStrType failing 23,
		/// CheckPassCode failing 22, and either address rejected by the pattern 10. For example,
		/// identical addresses with a 5-character password give 24, because the equality test runs
		/// before the length test.
		/// </summary>
		public void StartMailIDAddChange()
		{
			bool ret = false;
			
			int checkNum = 0;
			
			if( !String.IsNullOrEmpty(oldMailID.value) &&
				!String.IsNullOrEmpty(newMailID.value) &&
				!String.IsNullOrEmpty(password.value) )
			{
				if( oldMailID.value != newMailID.value )
				{
					if( password.value.Length >= 6 )
					{
						if( ObnedorTools.CheckStrType(password.value, true) )
						{
							if( ObnedorTools.CheckPassCode( password.value ) )
							{
								if ( Regex.IsMatch( oldMailID.value, @"\A[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}\z", RegexOptions.IgnoreCase ) )
								{
									if ( Regex.IsMatch( newMailID.value, @"\A[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}\z", RegexOptions.IgnoreCase ) )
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
					checkNum = 24;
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
				OpenMailIDAddCheckPopup();
			}
		}
		
		/// <summary>
		/// Maps the code to a message, with unknown codes sharing the empty-field text, and shows
		/// it in a two-button popup that sets only its left button.
		/// </summary>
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
			// OK rebuilds this popup with the typed values so the user can correct them rather
			// than retype them.
			popup.SetButtonLeft( "ＯＫ", () => {
				MailIDAddChangePopup dialog = Create();
				
				dialog.nmpid		= oldMailID.value;
				dialog.new_nmpid	= newMailID.value;
				dialog.input_password	= password.value;
				dialog.SetCallbackObject(SendMessageGameObject);
				
			} );
		}
		
		protected void OpenMailIDAddCheckPopup()
		{
			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts( "アドレス変更申請", string.Format("[321400]旧アドレス\n{0}\n\n新アドレス\n{1}\n\nアドレス変更にはメール認証が必要です。新アドレスへメールを送ってもよろしいですか？", oldMailID.value, newMailID.value ) );
			popup.SetMessColor(255, 255, 255, 255);
			popup.SetMessSizeWidth(360);
			popup.SetMessSizeHeight(300);
			popup.SetPivot( UIWidget.Pivot.Left );
			popup.SetButtonLeft( "はい", () => {
				
				// The receiver gets a single ArrayList ordered old address, new address, password.
				ArrayList postParam = new ArrayList();
				postParam.Add( oldMailID.value );
				postParam.Add( newMailID.value );
				postParam.Add( password.value );
				
				SendMessageGameObject.SendMessage("SendAccountAddChange",postParam);
				
			} );
			popup.SetButtonRight( "いいえ", () => {
				MailIDAddChangePopup dialog = Create();
				
				dialog.nmpid		= oldMailID.value;
				dialog.new_nmpid	= newMailID.value;
				dialog.input_password	= password.value;
				dialog.SetCallbackObject(SendMessageGameObject);
			} );
		}
		
		public static MailIDAddChangePopup Create()
		{
			MailIDAddChangePopup dialog = ObnedorTools.CreateFromResourcePrefabInParent<MailIDAddChangePopup>(PrefabPath, CommonManager.GetInstance().popupRoot);
			return dialog;
		}
		
		public void SetCallbackObject( GameObject obj ) { SendMessageGameObject = obj; }
	}
}
