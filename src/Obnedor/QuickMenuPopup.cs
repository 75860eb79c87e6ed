/*
 * Quick menu that shows the player's current wing counts and offers buttons to change to the
 * MyRoom, Shop or TopMenu scene or to open the user guide. The scene buttons use the SceneBase
 * found in Start.
 */
using UnityEngine;

namespace Obnedor
{
	public class QuickMenuPopup : MonoBehaviour {

		private SceneBase sceneBase;

		private CommonManager commonManager;

		[SerializeField]private UILabel wingNum;
		[SerializeField]private UILabel stockWingNum;

		private DataManager dataManager;


		void Awake()
		{
			dataManager = DataManager.GetDataManager();
		}
		
		// Use this for initialization
		void Start () 
		{
			sceneBase = ObnedorTools.FindObject<SceneBase>();
			commonManager = CommonManager.GetInstance();
		}
		
		// Update is called once per frame
		void Update () {
			// Refreshed every frame, so the counts follow any change made while the menu is open.
			// The stock count gets a full-width closing parenthesis appended.
			wingNum.text = dataManager.limiterItems.WingNum.ToString();
			stockWingNum.text = dataManager.limiterItems.StockWingNum.ToString() + "）";
		}

		public void Close ()
		{
		}
		public void MyRoom ()
		{
			sceneBase.SceneChange("MyRoom",FadeType.Now_Now);
		}
		public void Shop ()
		{
			sceneBase.SceneChange("Shop",FadeType.Now_Now);
		}
		public void TopMenu ()
		{
			sceneBase.SceneChange("TopMenu",FadeType.Now_Now);
		}
		public void UserGuide ()
		{
			// Opens a UserGuidePopup under the shared popup root and points it at the guide's top
			// page.
			ObnedorTools.CreateFromResourcePrefabInParent<UserGuidePopup>("Prefabs/Popup/UserGuidePopup", commonManager.popupRoot).StartURL(DataManager.URL_UserGuideTop);
		}

	}
}
