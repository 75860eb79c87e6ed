/*
 * Confirms a handover key. SetTexts writes the key to both the parent UIInput and the label. The
 * yes, no and guide buttons send named messages to the object set with SetToMessageObject, and
 * only the yes message carries the label's current text.
 */
using UnityEngine;

namespace Obnedor
{
	public class HandOveredCheckPopup : MonoBehaviour {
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
			// The UIInput on the label's parent gets the key too, so the input's value matches the
			// shown text.
			this.HandoverKey.transform.parent.gameObject.GetComponent<UIInput>().value = Key;
			this.HandoverKey.text = Key;
		}
		
	
		public void OnLeftButton() {
			ToMessage.SendMessage( "HandOveredCheckYes", this.HandoverKey.text );
		}
	
		public void OnRightButton() {
			ToMessage.SendMessage( "HandOveredCheckNo");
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
