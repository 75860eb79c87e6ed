/*
 * Confirms loading a save slot. OnOK copies the 1-based slot into the auto-save data and its
 * history, then changes scene. It goes to DataDL, marked as coming from GameMain, when the minimum
 * data set is required and the saved chapter is not yet downloaded, and otherwise to GameMain.
 * setInfoText only stores the slot index.
 */
using UnityEngine;

namespace Obnedor{
	public class DataLoadPopup : MonoBehaviour
	{
	
		private SceneBase sceneBase;
		private UIWindow window;
		[SerializeField]
		private UILabel Info;

		private int SlotIndex;
		private DataManager dataManager;
		void Awake ()
		{
				this.dataManager = DataManager.GetDataManager ();
		}

		// Use this for initialization
		void Start ()
		{
				this.sceneBase = ObnedorTools.FindObject<SceneBase> ();
				this.window = GetComponent<UIWindow> ();
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void OnOK ()
		{
				//ロード
				if (this.SlotIndex > 0) {
						this.dataManager.autoSaveData.copy (this.dataManager.continueData [this.SlotIndex - 1]);
						this.dataManager.historyData.Copy ((uint)this.SlotIndex);
				}

				string nextSceneName = string.Empty;
				// Downloading is routed through DataDL only when both conditions hold; the
				// SceneFrom entry records GameMain as the scene to continue to.
				if (this.dataManager.gameRootData.IsRequireMinimumSet () && !BackDL.hasChapter (this.dataManager.autoSaveData.Chapter)) {
						this.dataManager.nextSceneParam ["SceneFrom"] = "GameMain";
						nextSceneName = "DataDL";
				} else {
						nextSceneName = "GameMain";
				}

				this.sceneBase.SceneChange (nextSceneName, FadeType.Now_Now);
		
		}

		public void OnCancel ()
		{
				this.window.Close ();
		}

		public void setInfoText (int iID, string text)
		{
				this.SlotIndex = iID;
		}
}
}
