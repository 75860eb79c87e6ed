/*
 * In-game menu. Its buttons change scene through SceneBase, open the config popup, send a back-log
 * message to the game object, or open the user guide. Each Update recounts the open save slots and
 * switches the save and load graphics between locked and open together; the back-log graphics
 * follow the ReadBack flag. BackLog, UserGuide, Config and Close first run the cancel callback
 * from SetCancelCallback. setGameMainObject must be called before BackLog and Config can reach the
 * game scene.
 */
using UnityEngine;

namespace Obnedor
{
	public class GameMenuPopup : MonoBehaviour {
		private SceneBase sceneBase = null;
		private CommonManager commonManager = null;
		private DataManager dataManager = null;
		
		[SerializeField]
		private GameObject SaveLock;
		[SerializeField]
		private GameObject SaveOpen;
		[SerializeField]
		private GameObject LoadLock;
		[SerializeField]
		private GameObject LoadOpen;
		[SerializeField]
		private GameObject BackLogLock;
		[SerializeField]
		private GameObject BackLogOpen;

		private GameObject GameMain;

		// Use this for initialization
		void Start () {
			sceneBase = ObnedorTools.FindObject<SceneBase>();
			commonManager = CommonManager.GetInstance();
			dataManager = commonManager.GetOptionManager<DataManager>();
		}
		
		// Update is called once per frame
		void Update () {
			int i = 0;
			int OpenNum = 0;
			// Checks slots 0 through 4; one open slot is enough to unlock both save and load.
			while(i < 5){
				if(dataManager.limiterItems.isOpenSaveSlot( i )){
					OpenNum++;
				}
				i++;
			}
		
			if(OpenNum > 0){
				SaveLock.SetActive(false);
				LoadLock.SetActive(false);
				SaveOpen.SetActive(true);
				LoadOpen.SetActive(true);
			}else{
				SaveLock.SetActive(true);
				LoadLock.SetActive(true);
				SaveOpen.SetActive(false);
				LoadOpen.SetActive(false);
			}
		
			if(dataManager.limiterItems.ReadBack){
				BackLogLock.SetActive(false);
				BackLogOpen.SetActive(true);
			}else{
				BackLogLock.SetActive(true);
				BackLogOpen.SetActive(false);
			}
		}
		
		public void Save() {
			sceneBase.SceneChange( "DataSave", FadeType.Normal );
		}
		
		public void Load() {
            // Records in the shared scene parameters that the load scene is entered from the game
            // scene.
            dataManager.nextSceneParam["SceneFrom"] = "GameMain";
			sceneBase.SceneChange( "DataLoad", FadeType.Normal );
		}
		
		public void BackLog()
		{
			DoCallback();
			if ( GameMain != null )
			{
				// Calls a method named BackLogButton on the components of the game object.
				GameMain.SendMessage( "BackLogButton" );
			}
		}
		
		public void UserGuide()
		{
			DoCallback();
			if (CommonManager.TryConnect())
			{
				Application.OpenURL( DataManager.URL_UserGuideTop );
			}
		}
		
		public void Config()
		{
			DoCallback();
			
			GameObject objConfig = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/GameConfigPopup", commonManager.popupRoot);
			if ( GameMain != null )
			{
				Debug.Log("set gamemain manager");
				GameConfigPopup popup = objConfig.GetComponent<GameConfigPopup>();
				// Gives the config popup the game object, so on close it can reload the scene or
				// reopen this menu.
				popup.gameMain = GameMain;
			}
		}
		
		public void MainMenu()
		{
			sceneBase.SceneChange( "TopMenu", FadeType.Normal);
		}
		
		public void Close()
		{
			DoCallback();
		}

		private System.Action cancelCallback;
		public void setGameMainObject(GameObject go)
		{
			this.GameMain = go;
		}

		public void SetCancelCallback(System.Action callback)
		{
			this.cancelCallback = callback;
		}

		private void DoCallback()
		{
			if (this.cancelCallback != null)
			{
				this.cancelCallback();
			}
		}
	}
}
