using UnityEngine;

namespace Obnedor
{
	public class ShopItemExplainPopup : MonoBehaviour {

		[SerializeField]
		private GameObject[] Items;

		// Use this for initialization
		void Start () {
		}
	
		// Update is called once per frame
		void Update () {
		}

		/// <summary>
		/// Shows the item panel for that index; out-of-range ids are ignored. Earlier panels are
		/// not hidden.
		/// </summary>
		public void SetItemID(int iID)
		{
			if(iID < 0 || iID >= Items.Length){ return; }
			Items[iID].SetActive(true);
		}
		
		public void OnGoSite()
		{
			Application.OpenURL( DataManager.URL_UserGuideWallPaper );				
		}
		public void OnOK()
		{
		}
	}
}
