/*
 * Shows the paragraphs of one chapter so the player can jump to one. OnAwake reads the chapter
 * number from nextSceneParam, fills titles and load files from chapterInfo, and opens or locks
 * each slot based on the player's progress. When chapter start is not unlocked, it also greys and
 * disables every open slot and shows ClosedFunction. Start fades in, slides MoveRoot in, and only
 * then lets Back, Return and Option act by setting bButtonOK. Each paragraph button passes its
 * 1-based number to OnParagraph, which opens ParagraphJumpPopup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Obnedor
{
    public class ParagraphJumpManager : SceneBase
    {
        [SerializeField]
        private GameObject MoveRoot;
        [SerializeField]
        private UILabel Chapter;
        [SerializeField]
        private GameObject[] OpenedChapter;
        [SerializeField]
        private GameObject[] LockedChapter;
        [SerializeField]
        private UILabel[] Title;
        [SerializeField]
        private GameObject ClosedFunction;

        private Dictionary<int, string> ParagraphTitle;
        private Dictionary<int, string> LoadFile;

        private int AtChap;

        private BoxCollider bc;
        private DataManager dataManager;

        private bool bButtonOK = false;
        
        protected override void OnAwake()
        {
            dataManager = DataManager.GetDataManager();
            
            ParagraphTitle = new Dictionary<int, string>();
            LoadFile = new Dictionary<int, string>();

            int i = 0;
            int MIndex = 0;
            // TopChapter and TopParagraph have one subtracted so they can be compared with 0-based
            // indexes such as AtChap and slot numbers.
            int writezen = dataManager.gameRootData.TopChapter - 1;
            int writeato = dataManager.gameRootData.TopParagraph - 1;

            // チャプター情報
            AtChap = (dataManager.nextSceneParam["ChapterJump"]).ToInt() - 1;
            Chapter.text = dataManager.chapterInfo[AtChap].ChapterTitle; ;
            // MIndex is the chapter's paragraph count. The loop indexes Title by it, so Title must
            // hold at least that many labels.
            MIndex = dataManager.chapterInfo[AtChap].ParagraphTitle.Count;
            
            // パラグラフ名とファイル名を取得
            for (i = 0; i < MIndex; i++)
            {
                Title[i].text = dataManager.chapterInfo[AtChap].ParagraphTitle[i];
                ParagraphTitle[i] = Title[i].text;
                LoadFile[i] = dataManager.chapterInfo[AtChap].ParagraphFile[i];
            }

            // プレイヤーが今いるチャプター以降なら
            if (AtChap != writezen)
                writeato = MIndex - 1;
            
            // In any chapter other than the player's top chapter, writeato is the last paragraph,
            // so every slot opens. In the top chapter, slots up to TopParagraph-1 open. Example:
            // top paragraph 3 of 5 opens slots 0 to 2 and locks 3 and 4, and slots at or past
            // MIndex are hidden.
            for (i = 0; i < OpenedChapter.Length; i++)
            {
                if (i < MIndex)
                {
                    // 解放しているチャプターを表示
                    if (i <= writeato)
                    {
                        OpenedChapter[i].SetActive(true);
                        LockedChapter[i].SetActive(false);
                    }
                    // 鍵のかかってるチャプターを表示
                    else
                    {
                        OpenedChapter[i].SetActive(false);
                        LockedChapter[i].SetActive(true);
                    }
                }
                else
                {
                    OpenedChapter[i].SetActive(false);
                    LockedChapter[i].SetActive(false);
                }
            }

			// チャプタージャンプが解放されていないなら限界突破機能を無効にする
			if(dataManager.limiterItems.OpenChapterStart == false){
	            for (i = 0; i < OpenedChapter.Length; i++){
					// A near-instant colour tween greys the slot, and disabling its child
					// BoxCollider stops taps on it.
					TweenColor.Begin(OpenedChapter[i], 0.01f, new Color(0.7f, 0.7f, 0.7f, 1.0f));

		            bc = OpenedChapter[i].GetComponentInChildren<BoxCollider>();
		            if (bc != null) {
		            	bc.enabled = false;
		            }
				}
				
				// 限界突破
				ClosedFunction.SetActive(true);
			}

			// 初めボックスをずらしておく
			MoveRoot.transform.localPosition = new Vector3(720.0f, 0.0f, 0.0f);
        }

        IEnumerator Start()
        {
            yield return StartCoroutine(FadeIn());

			// 強制Version取得処理
			NetworkPopup.ShowForceServerAccess();

			// 入ってくる演出
			yield return StartCoroutine(EtcFunctions.ObjectIn(MoveRoot));
			bButtonOK = true;						// ボタン有効にする
        }
        
        void Update()
        {
            
        }

        /// <summary>
        /// Paragraph1 to Paragraph8 are the handlers for the eight fixed slot buttons.
        /// </summary>
        public void Paragraph1()
        {
            OnParagraph(1);
        }

        public void Paragraph2()
        {
            OnParagraph(2);
        }

        public void Paragraph3()
        {
            OnParagraph(3);
        }

        public void Paragraph4()
        {
            OnParagraph(4);
        }

        public void Paragraph5()
        {
            OnParagraph(5);
        }

        public void Paragraph6()
        {
            OnParagraph(6);
        }

        public void Paragraph7()
        {
            OnParagraph(7);
        }

        public void Paragraph8()
        {
            OnParagraph(8);
        }

        private void OnParagraph(int para)
        {
            // ボタンOKかどうか
            if (! dataManager.limiterItems.OpenChapterStart)
                return;

            // タッチ検知許可OKか
            if (dataManager.canDoAfterTouch() == false)
                return;

            // This turns the 1-based button number into the dictionary key. Example: Paragraph3
            // looks up key 2 and shows 3 in the popup.
            para--;
            
            // Unlike Back, Return and Option, this path does not check bButtonOK; it checks only
            // the unlock flag and touch permission.
            GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/ParagraphJumpPopup", commonManager.popupRoot);
            ParagraphJumpPopup sc = go.GetComponent<ParagraphJumpPopup>();
            sc.setInfoText(AtChap+1, para+1, ParagraphTitle[para], LoadFile[para]);
        }

        // 戻るボタン
        public IEnumerator Back()
        {
			// ボタンを押していいかどうか
			if(bButtonOK == false)
				yield break;
				
            // タッチ検知許可OKか
            if (dataManager.canDoAfterTouch() == false)
                yield break;

			// 出ていく演出
			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));

            // The slide-out finishes before the scene change starts.
            SceneChange("ChapterJump", FadeType.Now_Now);
        }

        // タイトルに戻る
        public IEnumerator Return()
        {
			// ボタンを押していいかどうか
			if(bButtonOK == false)
				yield break;
				
            // タッチ検知許可OKか
            if (dataManager.canDoAfterTouch() == false)
                yield break;

			// 出ていく演出
			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));

            SceneChange("TopMenu", FadeType.Now_Now);
        }

        // オプションを開く
        public void Option()
        {
			// ボタンを押していいかどうか
			if(bButtonOK == false)
				return;
				
            // タッチ検知許可OKか
            if (dataManager.canDoAfterTouch() == false)
                return;

            OptionPopup.Create(MoveRoot);
        }
    }
}
