/*
 * Collects a mail ID plus a password typed twice, validates them, asks for confirmation, and on
 * "yes" sends the mail ID and password to the callback object as "SendAccountRegist". Both error
 * notices and "no" rebuild a new instance, passing all three entries through the public fields
 * that Start copies back into the inputs. A policy button opens a guide page.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;

namespace Obnedor
{
	public class MailIDRegistPopup : MonoBehaviour
	{
		private const string PrefabPath = "Prefabs/Popup/MailIDRegistPopup";
		
		private SceneBase sceneBase;
		
		[SerializeField]
		protected UIInput	codeInput;
		[SerializeField]
		protected UIInput	passInput;
		[SerializeField]
		protected UIInput	passreInput;
		
		public	string		nmpid = string.Empty;
		public	string		input_password = string.Empty;
		public	string		input_repassword = string.Empty;
		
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
			
			if( !input_repassword.Equals( string.Empty ) )
			{
				passreInput.value = input_repassword;
			}
		}
		
		public void OnRegistButton()
		{
			StartMailIDRegist();
		}
		
		public void OnCancelButton()
		{
			SendMessageGameObject.SendMessage("CheckMailID");
		}
		
		/// <summary>
		/// Codes in check order: any empty field (30 for the mail ID, else 31 for the password,
		/// else 32 for the re-entry), either password under 6 characters (21 or 25), entries
		/// differing 20, CheckStrType failing on the first entry 23 then on the re-entry 27,
		/// CheckPassCode failing on the first 22 then on the re-entry 26, and a mail ID not
		/// matching the pattern 10.
		/// </summary>
		private void StartMailIDRegist()
		{
			bool ret = false;
			
			int checkNum = 0;
			
			if( !String.IsNullOrEmpty(codeInput.value) &&
				!String.IsNullOrEmpty(passInput.value) &&
				!String.IsNullOrEmpty(passreInput.value) )
			{
				if( passInput.value.Length >= 6 && passreInput.value.Length >= 6 )
				{
					// String.Equals compares ordinally and is case-sensitive, so "Secret1" and
					// "secret1" give code 20.
					if( String.Equals( passInput.value, passreInput.value ) )
					{
						if( ObnedorTools.CheckStrType(passInput.value, true) )
						{
							if( ObnedorTools.CheckStrType(passreInput.value, true) )
							{
								if( ObnedorTools.CheckPassCode( passInput.value ) )
								{
									if( ObnedorTools.CheckPassCode( passreInput.value ) )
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
										checkNum = 26;
									}
								}
								else
								{
									checkNum = 22;
								}
							}
							else
							{
								checkNum = 27;
							}
						}
						else
						{
							checkNum = 23;
						}
					}
					else
					{
						checkNum = 20;
					}
				}
				else if( passInput.value.Length < 6 )
				{
					checkNum = 21;
				}
				else
				{
					checkNum = 25;
				}
			}
			else
			{
				if ( String.IsNullOrEmpty(codeInput.value) )
				{
					checkNum = 30;
				}
				else if ( String.IsNullOrEmpty(passInput.value) )
				{
					checkNum = 31;
				}
				else
				{
					checkNum = 32;
				}
			}
			
			if ( !ret)
			{
				OpenHandoverCodeNotEnteredPopup( checkNum );
			}
			else
			{
				OpenMailIDRegistCheckPopup();
			}
		}
		
		protected void OpenHandoverCodeNotEnteredPopup( int errorCheck )
		{
			string MessText;
			// Unknown codes fall back to the invalid-character text, not the empty-field text the
			// other popups use.
			switch (errorCheck) {
			case 10:	MessText =  "[321400]使用できない文字が含まれています。よくご確認のうえ再入力をしてください。";	break;
			case 20:	MessText =  "[321400]パスワードが一致しません。\nよくご確認のうえ再入力をしてください。";			break;
			case 21:	MessText =  "[321400]パスワードが短すぎます。\nパスワードは6文字以上としてください。";			break;
			case 25:	MessText =  "[321400]パスワード（再入力）が短すぎます。\nパスワードは6文字以上としてください。";			break;
			case 22:	MessText =  "[321400]パスワードに不正な文字が使われています。\nパスワードは半角英数記号としてください。";	break;
			case 26:	MessText =  "[321400]パスワード（再入力）に不正な文字が使われています。\nパスワードは半角英数記号としてください。";	break;
			case 23:	MessText =  "[321400]パスワードには全角文字を使わないでください。";	break;
			case 27:	MessText =  "[321400]パスワード（再入力）には全角文字を使わないでください。";	break;
			case 30:	MessText =  "[321400]ナイトメアIDが未入力です。\n再入力してください。";			break;
			case 31:	MessText =  "[321400]パスワードが未入力です。\n再入力してください。";			break;
			case 32:	MessText =  "[321400]パスワード（再入力）が未入力です。\n再入力してください。";			break;
			default:	MessText =  "[321400]使用できない文字が含まれています。よくご確認のうえ再入力をしてください。";			break;
			}
			
			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts( "お知らせ", MessText );
			popup.SetMessColor(255, 255, 255, 255);
			popup.SetMessSizeWidth(360);
			popup.SetPivot( UIWidget.Pivot.Left );
			popup.SetButtonLeft( "ＯＫ", () => {
				MailIDRegistPopup dialog = Create();
				
				dialog.nmpid = codeInput.value;
				dialog.input_password = passInput.value;
				dialog.input_repassword = passreInput.value;
				dialog.SetCallbackObject(SendMessageGameObject);
				
			} );
		}
		
		protected void OpenMailIDRegistCheckPopup()
		{
			TwoButtonPopup popup = TwoButtonPopup.Create();
			popup.SetTexts( "登録内容の確認", string.Format("[321400]登録するメールアドレス\n{0}\n\n登録には、メールでの認証が必要です。\n上記アドレスへメールを送ってもよろしいですか？", codeInput.value ) );
			popup.SetMessColor(255, 255, 255, 255);
			popup.SetMessSizeWidth(360);
			popup.SetMessSizeHeight(300);
			popup.SetPivot( UIWidget.Pivot.Left );
			popup.SetButtonLeft( "はい", () => {
				
				// Only the mail ID and the first password are sent, in that order; the re-entry
				// serves only for checking.
				ArrayList postParam = new ArrayList();
				postParam.Add( codeInput.value );
				postParam.Add( passInput.value );
				
				SendMessageGameObject.SendMessage("SendAccountRegist",postParam);
				
			} );
			// "No" returns to editing by reopening the popup with all three entries.
			popup.SetButtonRight( "いいえ", () => {
				MailIDRegistPopup dialog = Create();
				
				dialog.nmpid = codeInput.value;
				dialog.input_password = passInput.value;
				dialog.input_repassword = passreInput.value;
				dialog.SetCallbackObject(SendMessageGameObject);
				
			} );
		}
		
		public void OnPolicyButton()
		{
			// Opens the policy guide address with no connection check, unlike GoSite in
			// NoEpisodePopup.
			Application.OpenURL( DataManager.URL_UserGuidePolicy );
		}
		
		public static MailIDRegistPopup Create()
		{
			MailIDRegistPopup dialog = ObnedorTools.CreateFromResourcePrefabInParent<MailIDRegistPopup>(PrefabPath, CommonManager.GetInstance().popupRoot);
			return dialog;
		}
		
		public void SetCallbackObject( GameObject obj ) { SendMessageGameObject = obj; }
	}
}
