/*
 * Adapts ConfigPopup for use during play. On start it marks the game scene as showing a popup. On
 * close it compares the text-layout values read before the base close with the current layer
 * values. If the line count or the interval differs, it reloads the game scene in a coroutine.
 * Otherwise it reopens the game menu popup, whose cancel clears the scene's popup flag.
 */
using UnityEngine;

namespace Obnedor
{
	public class GameConfigPopup : ConfigPopup {
		public GameObject gameMain = null;
	
		protected override void Awake()
		{
			base.Awake();
			this.textLayerColor = new Color(255, 255, 255, 1);
		}
		
		// Use this for initialization
		protected override void Start () {
			base.Start();
			this.gameMain.GetComponent<GameMainManager>().isPopup = true;
		}
		
		// Update is called once per frame
		protected override void Update () {
			base.Update();
		}

		public override void OnClose() {
			// Read before base.OnClose runs, then compared below with currentTextLayerInterval and
			// currentTextLayerNumOfLine.
			int num = dataManager.systemSaveData.FontNumOfLine;
			float interval = dataManager.systemSaveData.FontInterval;
		
			base.OnClose();
			
			if ( this.gameMain != null )
			{
				GameMainManager scene = gameMain.GetComponent<GameMainManager>();
				if ( currentTextLayerInterval != interval || currentTextLayerNumOfLine != num )
				{
					if ( scene != null )
					{
						StartCoroutine(scene.OnReload());
					}else{
						Debug.Log("game main manager is null");
					}
				}else{
					GameObject objMenu = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/GameMenuPopup", commonManager.popupRoot);
					GameMenuPopup utilMenu = objMenu.GetComponent<GameMenuPopup>();
					utilMenu.setGameMainObject(gameMain);
					utilMenu.SetCancelCallback ( () =>
					{
						// Clears the isPopup flag set in Start, once the reopened menu's cancel
						// callback fires.
						scene.isPopup = false;
					});
				}
			}
		}
	}
}
