/*
 * Lets the player switch between automatic and manual wing use. Auto and Manual only write the
 * setting to system save data. Every frame, Update shows either the NoticeAuto or the NoticeManual
 * objects to match the stored setting, so the display follows a change on the next frame. The
 * popup can also open the quick menu, or the wing guide URL after a connection check.
 */
using UnityEngine;


namespace Obnedor{
public class ChangeWingSettingPopup : MonoBehaviour
{
		private CommonManager commonManager;
		[SerializeField]
		private GameObject[] NoticeAuto;
		[SerializeField]
		private GameObject[] NoticeManual;
		private DataManager dataManager;
		void Awake ()
		{
				this.dataManager = DataManager.GetDataManager ();
		}

		// Use this for initialization
		void Start ()
		{
				this.commonManager = CommonManager.GetInstance();
		}
	
		// Update is called once per frame
		void Update ()
		{
				// Re-read every frame, so a change made elsewhere to the save data is also
				// reflected here.
				if (this.dataManager.systemSaveData.AutoUseWing) {
						foreach (GameObject n in NoticeAuto) {
								n.SetActive (true);
						}
						foreach (GameObject n in NoticeManual) {
								n.SetActive (false);
						}
				} else {
						foreach (GameObject n in NoticeAuto) {
								n.SetActive (false);
						}
						foreach (GameObject n in NoticeManual) {
								n.SetActive (true);
						}
				}

		
		}

		public void Close ()
		{
		
		}

		public void QuickMenu ()
		{
				ObnedorTools.CreateFromResourcePrefabInParent ("Prefabs/Popup/QuickMenuPopup", this.commonManager.popupRoot);
		}

		public void Auto ()
		{
				this.dataManager.systemSaveData.setAutoUseWing (true);
		}

		public void Manual ()
		{
				this.dataManager.systemSaveData.setAutoUseWing (false);
		}

		public void Guide ()
		{
				// The guide page opens only when the connection check passes.
				if (CommonManager.TryConnect(null)) {
				Application.OpenURL (DataManager.URL_UserGuideWing);
				}
				
		}
}
}
