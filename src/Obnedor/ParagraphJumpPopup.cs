/*
 * Confirmation popup for jumping to a chosen chapter and paragraph. setInfoText stores the target
 * and shows it, OnOK passes it to JumpParagraph at page 0, and OnCancel only closes the window.
 * JumpParagraph is static and works without the popup: it rewrites the autosave to the target
 * position and clears the history. It then changes to the DataDL scene when the chapter's data is
 * needed but absent, or to GameMain otherwise.
 */
using UnityEngine;

namespace Obnedor
{
	public class ParagraphJumpPopup : MonoBehaviour {

		private SceneBase sceneBase;
		private UIWindow window;
        
        [SerializeField]
        private UILabel Info;

        private int Chapter;
        private int Paragraph;
        private string Filename;

		private DataManager dataManager;
		
		void Awake()
		{
			dataManager = DataManager.GetDataManager();
		}
		
		void Start () 
		{
			sceneBase = ObnedorTools.FindObject<SceneBase>();
			window = GetComponent<UIWindow>();
		}
		
		void Update () 
		{
		}

        public void OnOK()
        {
            JumpParagraph(Chapter,Paragraph,Filename,0);
        }
        
        public void OnCancel()
        {
            window.Close();
        }
        
        public void setInfoText(int chap,int para,string info,string filename)
        {
            // ダイアログ内のメッセージを差し替える
            Chapter = chap;
            Paragraph = para;
            Filename = filename;

            // Example: chap 3 and para 5 show "第3章＜3-5＞". The filename is stored for OnOK but is
            // not shown.
            this.Info.text = "第"+ Chapter +"章＜" + Chapter +  "-" + Paragraph + "＞";
        }
        
        public static void JumpParagraph(int chapter,int paragraph , string filename,int page)
        {
			Obnedor.DeviceConsole.Log("JumpParagraph "+chapter+" "+paragraph+" "+filename+" "+page);
			DataManager dataManager = DataManager.GetDataManager();
			SceneBase sceneBase = ObnedorTools.FindObject<SceneBase>();
				
			// The current local time as "yyyy/MM/dd HH:mm", saved with the new position.
			string currentDateTime = new System.DateTime(System.DateTime.Now.Ticks).ToString("yyyy/MM/dd HH:mm");
			
			// These two flags are reset before the position is written, so the saved flag set
			// already holds the reset values.
			dataManager.autoSaveData.Flags["091"] = "0";
			dataManager.autoSaveData.Flags["089"] = "0";
			
			dataManager.autoSaveData.setSavePosition(chapter, paragraph , filename , page , string.Empty, currentDateTime, dataManager.autoSaveData.Flags);
			
			dataManager.historyData.Delete();
			
			// Chapter is read back after setSavePosition, so this tests the chapter that was just
			// saved. Before the DataDL change, "GameMain" is stored under SceneFrom in
			// nextSceneParam.
			if (dataManager.gameRootData.IsRequireMinimumSet() && ! BackDL.hasChapter(dataManager.autoSaveData.Chapter) )
			{
				dataManager.nextSceneParam["SceneFrom"] = "GameMain";
				sceneBase.SceneChange( "DataDL" ,FadeType.Normal );
			}
			else
			{
				sceneBase.SceneChange( "GameMain" , FadeType.Normal );
			}
		}
	}
}
