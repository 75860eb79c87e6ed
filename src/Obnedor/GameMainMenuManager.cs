/*
 * Handles the main menu scene's buttons. Each one ends in a scene change with the Now_Now fade
 * type, except QuickMenu, which opens a popup under the shared popup root. Start hides the chapter
 * lock object before fading in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Obnedor
{
    public class GameMainMenuManager : SceneBase
    {
        [SerializeField]
        private GameObject chapterLock;
        private DataManager dataManager;

        protected override void OnAwake()
        {
            dataManager = DataManager.GetDataManager();
        }

        IEnumerator Start()
        {
            chapterLock.SetActive(false);

            yield return StartCoroutine(FadeIn());
        }

        void Update()
        {
        }

        // つづきから
        public void Continue()
        {
			SceneChange("DataLoad", FadeType.Now_Now);
        }

        // はじめから
        public void NewGame()
        {
            // A new game resets the auto-save parameters first. It then goes to GameMainWait when
            // BackDL reports the minimum data set, and straight to GameMain otherwise.
            dataManager.autoSaveData.initParameters();

            if (BackDL.haveMinimunDataSet())
            {
                SceneChange("GameMainWait", FadeType.Now_Now);
            }else{
                SceneChange("GameMain", FadeType.Now_Now);
            }
        }
        
        // チャプタージャンプ
        public void ChapterJump()
        {
            SceneChange("ChapterJump", FadeType.Now_Now);
        }

        // Quickメニュー
        public void QuickMenu()
        {
            ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/QuickMenuPopup", commonManager.popupRoot);
        }

        // タイトル
        public void Return()
        {
            SceneChange("TopMenu", FadeType.Now_Now);
        }
    }
}
