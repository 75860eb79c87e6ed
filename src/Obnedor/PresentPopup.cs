/*
 * Popup for entering a present code and passing it to an object the caller chooses. SetPresentBack
 * sets the receiving GameObject and the name of the message to send. Present checks the label and,
 * if a real code was typed, sends that message with the code text as its argument.
 */
using UnityEngine;

namespace Obnedor
{
	public class PresentPopup : MonoBehaviour {

		[SerializeField]private UILabel PresentCode;
		[SerializeField]private UITexture Icon;

		private CommonManager commonManager;

		// データたち
		private GameObject SetPresentKey;
		private string CallMessage;

		private string defaultPresentString = string.Empty;

		void Awake()
		{
			// The label's starting text is kept as a placeholder, so Present treats an unchanged
			// label the same as an empty one.
			defaultPresentString = PresentCode.text;
		}
		
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}

		// プレゼント使用
		public void Present()
		{
			if( string.IsNullOrEmpty(PresentCode.text) || PresentCode.text == defaultPresentString ){
				TwoButtonPopup TW = TwoButtonPopup.Create();
				TW.SetTexts("お知らせ","プレゼントコードを\n入れてください。");
				TW.SetButtonLeft( "ＯＫ" , delegate () {});
			}else if( SetPresentKey != null ){
				// If SetPresentBack was never called, a valid code is dropped without any notice.
				SetPresentKey.SendMessage( CallMessage , PresentCode.text);
			}
		}
		
		// テクスチャを設定する
		public void SetTexture(Texture tex)
		{
			Icon.mainTexture = tex;
			// Each call builds a new material from the icon's current shader, so the icon gets its
			// own material after a texture is set.
			Icon.material = new Material(Icon.shader);
		}
		
		// プレゼントの戻り先を指定
		public void SetPresentBack( GameObject preBack , string mess)
		{
			SetPresentKey = preBack;
			CallMessage = mess;
		}

		// メッセージ受信用
		public void OnClose(){}
	}
}
