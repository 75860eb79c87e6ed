/*
 * Takes a handover code typed into a label and sends it by SendMessage to the object set with
 * SetToMessageObject. The label text present at Awake is kept as a placeholder. If the text is
 * empty or still equals that placeholder, a notice popup asks for a code and nothing is sent.
 */
using UnityEngine;

namespace Obnedor
{
	public class HandOverIDPopup : MonoBehaviour {
		private SceneBase sceneBase = null;
		[SerializeField]
		private UILabel HandOverIDLabel;
		private string defaultHandOverID = string.Empty;
	
		private GameObject ToMessage;
	
		// Use this for initialization
		void Awake () {
			// Read in Awake so the prefab's initial text is captured before any input changes it.
			defaultHandOverID = HandOverIDLabel.text;
		}
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
	
		public void OnClose () {
		}
	
		public void OnGuide () {
			if (CommonManager.TryConnect())
			{
				Application.OpenURL( DataManager.URL_UserGuideHandover );
			}
		}
		
		public void OnHandOver () {
			ToMessage.SendMessage( "HandOverStart");
		}
		
		public void OnHandOvered () {
			if ( string.IsNullOrEmpty( HandOverIDLabel.text ) || HandOverIDLabel.text == defaultHandOverID)
			{
				TwoButtonPopup popup = TwoButtonPopup.Create();
				popup.SetTexts("お知らせ","引き継ぎコードを入れてください。");
				popup.SetButtonLeft("ＯＫ", () =>
										{
											// OnClose has an empty body, so the OK button only
											// dismisses the notice.
											this.OnClose();
										}
				);
			}else{
				ToMessage.SendMessage( "HandOveredCheck", HandOverIDLabel.text );	
			}
		}	

		public void SetToMessageObject( GameObject go )
		{
			this.ToMessage = go;
		}
	}
}
