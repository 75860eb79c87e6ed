/*
 * Drives the chapter select screen. On wake it labels the chapters and shows each one as open or
 * locked from the top chapter reached. On start it scans the flow chart data of chapters 1 to 8 to
 * decide which chapters get an unread extra-episode mark and whether the ninth, extra-episode slot
 * is shown. Only after the fade and the slide-in finish does bButtonOK become true, and each
 * listener checks it and canDoAfterTouch before sliding the menu out and changing scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
namespace Obnedor
{
	/// <summary>
	/// 本編エピソードチャプター選択
	/// </summary>
    public class ChapterJumpManager : SceneBase
    {
		private DataManager dataManager;		//データマネージャー
		[SerializeField]
		private GameObject MoveRoot;			//モーションルート
		[SerializeField]
		private GameObject[] OpenedChapter;		//チャプター開放時のメニューたち
		[SerializeField]
		private GameObject[] LockedChapter;		//チャプターロック時のメニューたち
		[SerializeField]
		private UILabel[] Title;				//チャプター名たち
		[SerializeField]
		private GameObject[] Drop;				//追加エピソードドロップアイコンマスク

		[SerializeField]
		private GameObject ClosedFunction;		//機能未解放時要素

        [SerializeField]
        private GameObject SmallBackWindow;		//機能未解放時の小窓(四角）

        [SerializeField]
        private GameObject LargeBackWindow;		//機能解放時の大窓(丸角）

        [SerializeField]
        private GameObject Slot9;				//機能解放時の  追加エピソードスロット

        [SerializeField]
        private GameObject Drop9;				//機能解放時の	  追加エピソード未読ドロップマスク

		/// <summary>
		/// 初期化
		/// </summary>
        protected override void OnAwake()
        {
			dataManager = DataManager.GetDataManager();			//データマネージャー取得

			// チャプター名
			for(int i = 0; i < Title.Length; i++) {
				// Label i reads chapterInfo[i], so chapterInfo must hold at least as many entries
				// as there are labels.
				Title[i].text = dataManager.chapterInfo[i].ChapterTitle;
			}

			// 進行にそった開放チャプター表示
			int TopChapter = dataManager.gameRootData.TopChapter - 1;		//フロー番号-1をアクセスインデックスとして扱う
			for(int i = 0; i < OpenedChapter.Length; i++) {
				if(i <= TopChapter) { //0から来ているからインデックスと思ってよい
					// OpenedChapter and LockedChapter are parallel arrays with exactly one of each
					// pair active; LockedChapter needs at least as many entries as OpenedChapter.
					OpenedChapter[i].SetActive(true);
					LockedChapter[i].SetActive(false);
				} else {
					OpenedChapter[i].SetActive(false);
					LockedChapter[i].SetActive(true);
				}
			}

			//移動オブジェクトは画面外に退避
			MoveRoot.transform.localPosition = new Vector3(720f, 0f, 0f);
        }

		/// <summary>
		/// モーションに合わせメニュー表示
		/// </summary>
		/// <returns></returns>
        private IEnumerator Start()
        {
			// The episode check runs before the fade so the small or large window and the drop
			// marks are already set when the screen becomes visible.
			yield return StartCoroutine(CheckEpisode());

            yield return StartCoroutine(FadeIn());

            // Its bool result is ignored; when it shows its popup, the menu still slides in
            // underneath.
            NetworkPopup.ShowForceServerAccess();

			//メニューを画面内に表示
			yield return StartCoroutine(EtcFunctions.ObjectIn(MoveRoot));

            // The status is written only when GetAddEPDropPushedStatus reports it unset, and only
            // once every scenario has been read.
            if (dataManager.isCompleteAllScenarioRead())
            {
                if (!dataManager.systemSaveData.GetAddEPDropPushedStatus())
                {
                    dataManager.systemSaveData.SetAddEPDropPushedStatus();
                }
            }

			// Set last, so taps during the fade or slide-in are ignored by every listener.
			bButtonOK = true;
        }

		/// <summary>
		/// 毎フレーム事に現在の状態を反映
		/// </summary>
        private void Update()
        {
        }

		/// <summary>
		/// False until Start finishes; the listeners return early while it is false.
		/// </summary>
		bool bButtonOK;							//ボタン入力許可
		
		#region 追加エピソードの開放部分
		/// <summary>
		/// 追加エピソードの有無確認
		/// </summary>
		/// <returns></returns>
        private IEnumerator CheckEpisode()
        {
            // bAdd becomes true if any chapter's flow chart has a part with a right branch; it
            // decides between the large window with slot 9 and the small window.
            bool bAdd = false;

            bool bDrop = false;

            bool bDropChapter = false;

            int openCrystal = -1;

            int openFlag = 0;

            // Flow charts are fetched by key "1" to "8", and Drop must have at least eight entries
            // since Drop[iW00] is set for each.
            for (int iW00 = 0; iW00 < 8; iW00 ++)
            {
                yield return StartCoroutine(dataManager.getFlowChartInfo((iW00 + 1).ToString()));
                Dictionary<string, object> jsonDic = Obnedor.MiniJSON.Json.Deserialize(dataManager.FlowChartInfo) as Dictionary<string, object>;
                Dictionary<string, object> chapter = jsonDic["chapter"].ToSimpleDictionary();

                bDrop = false;

                foreach (object value in chapter.Values)
                {
                    bDropChapter = false;

                    Dictionary<string, object> parts = value.ToSimpleDictionary();

                    // A right entry whose text is "null" counts as absent, the same as a missing
                    // key.
                    if (parts.ContainsKey("right") && (parts["right"].ToString().CompareTo("null") != 0))
                    {
                        // A part is only a drop candidate after all scenarios are read; otherwise
                        // bDropChapter stays false, though bAdd is still set.
                        if (dataManager.isCompleteAllScenarioRead())
                        {
                            bDropChapter = true;
                        }

                        bAdd = true;

                        Dictionary<string, object> partsInfo = jsonDic[parts["right"].ToString()].ToSimpleDictionary();

                        Dictionary<string, object> Flags = partsInfo["flag"].ToSimpleDictionary();

                        // If any flag of the part named by right is already in gameRootData.Flags,
                        // the mark is cleared; for example with flags A and B where only B is
                        // held, no drop is shown for that part.
                        foreach (string strKey in Flags.Values)
                        {
                            if (dataManager.gameRootData.Flags.ContainsKey(strKey))
                            {
                                bDropChapter = false;
                            }
                        }

                        // One unread branch is enough to mark the whole chapter.
                        if (bDropChapter)
                        {
                            bDrop = true;
                        }
                    }
                }

                Drop[iW00].SetActive(bDrop);
            }

            if (bAdd)
            {
                this.SmallBackWindow.SetActive(false);
                this.LargeBackWindow.SetActive(true);
                this.Slot9.SetActive(true);
                this.Drop9.SetActive(false);

                // The EV flow chart is only fetched when some right branch exists, and an empty
                // result leaves Drop9 hidden.
                yield return StartCoroutine(dataManager.getFlowChartInfo("EV"));
                if (!string.IsNullOrEmpty(dataManager.FlowChartInfo))
                {
                    Dictionary<string, object> jsonDic = Obnedor.MiniJSON.Json.Deserialize(dataManager.FlowChartInfo) as Dictionary<string, object>;

                    foreach (object value in jsonDic.Values)
                    {
                        Dictionary<string, object> dicRoot = value.ToSimpleDictionary();
                        if (dicRoot.ContainsKey("openCrystal"))
                        {
                            openCrystal = dicRoot["openCrystal"].ToString().ToInt();

                            if (dicRoot.ContainsKey("openFlag"))
                            {
                                openFlag = dicRoot["openFlag"].ToString().ToInt();
                            }

                            if (dicRoot.ContainsKey("episodeID"))
                            {
                                // When both keys exist, episodeID is read second and so replaces
                                // the value from openFlag.
                                openFlag = dicRoot["episodeID"].ToString().ToInt();
                            }

                            // Drop9 is shown for the first entry that costs crystals and whose
                            // episode isEpisode reports as not held, and the scan stops there.
                            if (openCrystal > 0 && !dataManager.limiterItems.isEpisode(openFlag))
                            {
                                Drop9.SetActive(true);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Without any right branch the small window is used and slot 9 is hidden; Drop9 is
                // not touched here.
                this.SmallBackWindow.SetActive(true);
                this.LargeBackWindow.SetActive(false);
                this.Slot9.SetActive(false);
            }
        }
		#endregion

		#region ボタンリスナー
		/// <summary>
		/// チャプター1
		/// </summary>
		public void Chapter1() {
            // Each chapter button starts OnChapter with its 1-based number.
            StartCoroutine(OnChapter(1));
        }

		/// <summary>
		/// チャプター2
		/// </summary>
		public void Chapter2() {
            StartCoroutine(OnChapter(2));
        }

		/// <summary>
		/// チャプター3
		/// </summary>
		public void Chapter3() {
            StartCoroutine(OnChapter(3));
        }

		/// <summary>
		/// チャプター4
		/// </summary>
		public void Chapter4() {
            StartCoroutine(OnChapter(4));
        }

		/// <summary>
		/// チャプター5
		/// </summary>
		public void Chapter5() {
            StartCoroutine(OnChapter(5));
        }

		/// <summary>
		/// チャプター6
		/// </summary>
		public void Chapter6() {
            StartCoroutine(OnChapter(6));
        }

		/// <summary>
		/// チャプター7
		/// </summary>
		public void Chapter7() {
            StartCoroutine(OnChapter(7));
        }

		/// <summary>
		/// チャプター8
		/// </summary>
		public void Chapter8() {
            StartCoroutine(OnChapter(8));
        }

		/// <summary>
		/// チャプター9
		/// </summary>
		public IEnumerator Chapter9()
        {
            if (!bButtonOK)
            {
                yield break;
            }

            if (!dataManager.canDoAfterTouch()) yield break;

            // Chapter 9 goes to the EpisodeJump scene instead of FlowJump and sets no
            // nextSceneParam.
            yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
            SceneChange("EpisodeJump", FadeType.Now_Now);

            yield break;
        }
		#endregion 

		#region チャプター遷移
		/// <summary>
		/// チャプター遷移設定
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		private IEnumerator OnChapter(int id) {
            if (!bButtonOK)
            {
                yield break;
            }

            if (!dataManager.canDoAfterTouch()) yield break;
            
            yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));

			// The 1-based chapter number is passed to the FlowJump scene under this key; the
			// Chapter3 button stores 3.
			dataManager.nextSceneParam["ChapterJump"] = id;
			SceneChange("FlowJump", FadeType.Normal);
		}
		#endregion

		/// <summary>
		/// メニューに戻る
		/// </summary>
		/// <returns></returns>
		public IEnumerator Back()
        {
            if (!bButtonOK)
            {
                yield break;
            }

            if (!dataManager.canDoAfterTouch()) yield break;
            yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
            SceneChange("TopMenu", FadeType.Now_Now);
        }

        public IEnumerator Return()
        {
            if (!bButtonOK)
            {
                yield break;
            }

            if (!dataManager.canDoAfterTouch()) yield break;
            yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
            SceneChange("TopMenu", FadeType.Now_Now);
        }

		public void Option() {
            if (!bButtonOK)
            {
                return;
            }

            if (!dataManager.canDoAfterTouch()) return;
            // The option popup is given MoveRoot, the same root the menu slides in and out with.
            OptionPopup.Create(MoveRoot);
		}
	}
}
