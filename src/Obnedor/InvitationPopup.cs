/*
 * Shows the player's own invite code and invited count from the system save data, and accepts a
 * code from another player. If InviteeFlag is set, Start greys out and disables the input and the
 * send button, and Invite returns at once. Otherwise Invite passes the typed code, or an empty
 * string, to the object set through setInvitationBody and closes the window. Line and Twitter
 * build the same share message from the invite code and a store link, URL-escape it and open it.
 */
using UnityEngine;

namespace Obnedor
{
	public class InvitationPopup : MonoBehaviour {
		[SerializeField]
		private UILabel YourInviteCode;
		[SerializeField]
		private UILabel InviteNum;
		[SerializeField]
		private UILabel InvitedCode;
		[SerializeField]
		private GameObject InvitedGroup;
		[SerializeField]
		private BoxCollider InvitedInput;
		[SerializeField]
		private GameObject InvitedButton;
		private UIWindow window = null;

		private CommonManager commonManager = null;
		private DataManager dataManager = null;

        private GameObject SendMessage2GameObject;

        private string defaultInviteString = string.Empty;

		// Use this for initialization
		void Awake () {
			dataManager = DataManager.GetDataManager();
            // Saved in Awake, before Start may overwrite the label, so Invite can tell the
            // placeholder from real input.
            this.defaultInviteString = InvitedCode.text;
		}
		
		// Use this for initialization
		void Start () {
			window = this.GetComponent<UIWindow>();
			if ( dataManager.systemSaveData.InviteeFlag )
			{
				InvitedInput.enabled = false;
				// Both the collider and the UIInput are turned off, so the field can be neither
				// tapped nor edited.
				InvitedCode.transform.parent.gameObject.GetComponent<UIInput>().enabled = false;
				InvitedCode.text = "すでに受け取り済みです";
				InvitedCode.color = new Color(0.4f,0.4f,0.4f);
				UISprite sprite = InvitedButton.GetComponent<UISprite>();
				sprite.alpha = 0.5f;
				BoxCollider button = InvitedButton.GetComponent<BoxCollider>();
				button.enabled = false;
			}			
			YourInviteCode.transform.parent.gameObject.GetComponent<UIInput>().value = dataManager.systemSaveData.InviteCode;
			YourInviteCode.text = dataManager.systemSaveData.InviteCode;
            // The count is followed by a counter suffix; for example, 3 shows as "3" plus that
            // suffix.
            InviteNum.text = dataManager.systemSaveData.InvitedCount.ToString() + "人";
		}

		// Update is called once per frame
		void Update () {
		}

		public void Guide () {
			if (global::CommonManager.TryConnect())
			{
				Application.OpenURL( DataManager.URL_UserGuideInvite );
			}
		}

		public void copy () {
			NGUITools.clipboard = dataManager.systemSaveData.InviteCode.ToString();
		}

		public void Invite () {
			if ( dataManager.systemSaveData.InviteeFlag )
			{
				return;
			}
			
			string Code = InvitedCode.text;
			// Placeholder text counts as empty, so the receiver gets an empty string instead of
			// the hint text.
			if ( string.IsNullOrEmpty( Code ) || Code == this.defaultInviteString)
			{
				Code = string.Empty;
			}
			
			SendMessage2GameObject.SendMessage( "InviteBody", Code );
			// The window closes right after the send; the receiver handles the code.
			window.Close();
		}

		public void Line () {
			string message =string.Format( "「歪みの国のアリス」のスタッフが送る最新作★「オズの魔法使い」をベースにした、笑って泣けるテキストファンタジー！招待を受けて始めると豪華な特典も！このコードを入れて始めてね♪{0}ダウンロードはこちらから {1}",
			                                dataManager.systemSaveData.InviteCode,
			                                "http://oz-app.example/oz/store.php");
			// The message is escaped before it is put into the URL, so spaces and non-ASCII text
			// survive.
			var url = "line://msg/text/" + WWW.EscapeURL(message);
			this.openURL(url);
		}
		
		public void Twitter() {
			string message =string.Format( "「歪みの国のアリス」のスタッフが送る最新作★「オズの魔法使い」をベースにした、笑って泣けるテキストファンタジー！招待を受けて始めると豪華な特典も！このコードを入れて始めてね♪{0}ダウンロードはこちらから {1}",
			                                dataManager.systemSaveData.InviteCode,
			                             	"http://oz-app.example/oz/store.php");
			var url = "https://twitter.com/intent/tweet?source=webclient&text=" + WWW.EscapeURL(message);
			this.openURL(url);
		}
		
		private void openURL(string url)
		{
			Application.OpenURL(url);
		}

		public void OnClose()
		{
		}

		public void setInvitationBody(GameObject _sendMessage2GameObject){
			this.SendMessage2GameObject = _sendMessage2GameObject;
		}
	}
}
