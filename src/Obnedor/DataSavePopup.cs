/*
 * Confirms saving into a slot. OnOK copies the auto-save data into the 1-based slot and copies
 * history entry 0 into that slot's index, then opens the save-complete popup. setInfoText stores
 * the slot and hides the overwrite warning when the slot is not being overwritten.
 */
using UnityEngine;

namespace Obnedor{
	public class DataSavePopup : MonoBehaviour
	{
		[SerializeField]
		private GameObject OverWriteText;
		private CommonManager commonManager;
		
		private int SlotIndex;
		private DataManager dataManager;

		void Awake ()
		{
				this.commonManager = CommonManager.GetInstance ();
				this.dataManager = DataManager.GetDataManager ();
		}
		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void OnOK ()
		{
		
				// An index of 0 or less skips the copy, but the completion popup below is still
				// shown.
				if (this.SlotIndex > 0) {
					this.dataManager.continueData[this.SlotIndex-1].copy(this.dataManager.autoSaveData);
					this.dataManager.historyData.Copy(0, (uint)this.SlotIndex);
				}
				ObnedorTools.CreateFromResourcePrefabInParent ("Prefabs/Popup/DataSaveCompletePopup", this.commonManager.popupRoot);
		}

		public void OnCancel ()
		{
		
		}

		public void setInfoText (int iID, string text, bool bOverWrite)
		{
				this.SlotIndex = iID;
				// The warning is only ever hidden here, never re-shown, so its default in the
				// prefab decides the overwrite case.
				if(bOverWrite == false){
					OverWriteText.SetActive(false);
				}
		}




}
}
