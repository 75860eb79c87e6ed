/*
 * Shows a handover key while the handover is in progress, putting the key in both the parent
 * UIInput and the label. Its cancel and guide buttons send named messages, with no argument, to
 * the object given through SetToMessageObject.
 */
using UnityEngine;

namespace Obnedor
{
	public class HandOveringPopup : MonoBehaviour {
		[SerializeField]
		private UILabel HandoverKey;
	
		private GameObject ToMessage;
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
	
		public void SetTexts( string Key )
		{
			this.HandoverKey.transform.parent.gameObject.GetComponent<UIInput>().value = Key;
			this.HandoverKey.text = Key;
		}
		
		public void OnLeftButton() {
			ToMessage.SendMessage( "HandoverCancel");
		}
	
		public void OnGuideButton() {
			ToMessage.SendMessage( "HandOverGuide");
		}
	
		public void SetToMessageObject( GameObject go )
		{
			this.ToMessage = go;
		}
	}
}
