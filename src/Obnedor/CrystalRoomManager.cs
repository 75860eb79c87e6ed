/*
 * Runs the crystal room, where crystals unlock bonus features: five extra save slots, the backlog,
 * chapter start and the extra episodes. On wake it reads a name, text and cost per bonus from a
 * comma-separated text asset, and each frame Update redraws the crystal count and which bonuses
 * are open or locked from limiterItems. A bonus button remembers the chosen bonus in openBonusID
 * and opens a confirm or shortage popup, whose confirm callback OnOpenFunction spends the
 * crystals, unlocks the feature and queues a matching ItemConsumeQueue entry. Save data is written
 * when the scene object is destroyed.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
    /// <summary>
    /// クリスタルルームシーン
    /// </summary>
    public class CrystalRoomManager : SceneBase
    {
        /// <summary>
        /// 移動するルートオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject MoveRoot;

        /// <summary>
        /// クリスタルボーナステキストのアセット
        /// </summary>
        [SerializeField]
        private TextAsset CrystalBonus;

        /// <summary>
        /// クリスタル数ラベル
        /// </summary>
        [SerializeField]
        private UICustomFontLabel CrystalNum;

        /// <summary>
        /// 解放時ボーナス
        /// </summary>
        [SerializeField]
        private GameObject[] OpenedBonus;

        /// <summary>
        /// 未解放時ボーナス
        /// </summary>
        [SerializeField]
        private GameObject[] LockedBonus;

        /// <summary>
        /// ボーナス
        /// </summary>
        [SerializeField]
        private BoxCollider[] LockedCollider;

        /// <summary>
        /// ボーナス名前リスト
        /// </summary>
        private string[] Title;

        /// <summary>
        /// ボーナス説明文リスト
        /// </summary>
        private string[] Info;

        /// <summary>
        /// クリスタルコストリスト
        /// </summary>
        private int[] CrystalCost;

        /// <summary>
        /// クリスタルを開くボーナス番号
        /// </summary>
        private int openBonusID = -1;

        /// <summary>
        /// データマネージャー
        /// </summary>
        private DataManager dataManager;

        /// <summary>
        /// ボタン有効か
        /// </summary>
        private bool bButtonOK = false;

        /// <summary>
        /// 起動時にする
        /// </summary>
        protected override void OnAwake()
        {
            dataManager = DataManager.GetDataManager();

            // Windows line endings are normalised first so no field keeps a trailing carriage
            // return.
            string content = CrystalBonus.text.Replace("\r\n", "\n");
            string[] rows = content.Split(new char[] { '\n' });

            Title = new string[OpenedBonus.Length];
            Info = new string[OpenedBonus.Length];
            CrystalCost = new int[OpenedBonus.Length];

            // Each row must be "name,text,cost" with a row per OpenedBonus entry; for example the
            // row "A,B,30" gives a cost of 30 for that index, while a missing row or a row with
            // fewer than three fields throws an index exception.
            for (int i = 0; i < OpenedBonus.Length; i++)
            {
                string[] parts_b = rows[i].Split(new char[] { ',' });
                Title[i] = parts_b[0];
                Info[i] = parts_b[1];
                CrystalCost[i] = parts_b[2].ToInt();
            }

            // MoveRoot starts 720 units to the side and is slid into view by ObjectIn in Start.
            MoveRoot.transform.localPosition = new Vector3(720f, 0f, 0f);
        }

        /// <summary>
        /// マネージャー起動時のコルーチン
        /// </summary>
        /// <returns></returns>
        private IEnumerator Start()
        {
            // Calling Update once by hand fills the count and lock states before the fade, so the
            // first visible frame is already correct.
            Update();
            yield return StartCoroutine(FadeIn());
            // Its result is ignored; the menu still slides in while a notice may be open.
            NetworkPopup.ShowForceServerAccess();
            yield return StartCoroutine(EtcFunctions.ObjectIn(MoveRoot));

            // Back, Return and Option stay inert until the menu has slid in; the bonus buttons do
            // not check this flag.
            bButtonOK = true;
            yield break;
        }

        /// <summary>
        /// 毎フレーム
        /// </summary>
        private void Update()
        {
            int i = 0;

            // Redrawn every frame so a purchase made through a popup shows at once without any
            // extra refresh call.
            CrystalNum.text = dataManager.limiterItems.CrystalNum.ToString();

            // Lock save slot.
            for (i = 1; i < 5; i++)
            {
                // Collider i is tied to save slot i - 1, so with slot 0 open collider 1 is enabled
                // and drawn at full colour, while collider 2 stays disabled and at half brightness
                // until slot 1 opens; collider 0 is never changed here.
                UISprite sprite = LockedCollider[i].gameObject.GetComponent<UISprite>();
                
                if (dataManager.limiterItems.isOpenSaveSlot(i - 1))
                {
                    LockedCollider[i].enabled = true;

                    sprite.color = new Color(1f, 1f, 1f, 1f);
                }
                else
                {
                    LockedCollider[i].enabled = false;
                    sprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);                    
                }
            }

            for (i = 0; i < 5; i++)
            {
                // Indices 0 to 4 of OpenedBonus and LockedBonus are the five save slots, with
                // exactly one of each pair active.
                OpenedBonus[i].SetActive(dataManager.limiterItems.isOpenSaveSlot(i));
                LockedBonus[i].SetActive(!dataManager.limiterItems.isOpenSaveSlot(i));
            }

            // Index 5 follows ReadBack and index 6 OpenChapterStart, matching cases 5 and 6 of
            // OnOpenFunction.
            OpenedBonus[5].SetActive(dataManager.limiterItems.ReadBack);
            LockedBonus[5].SetActive(!dataManager.limiterItems.ReadBack);

            OpenedBonus[6].SetActive(dataManager.limiterItems.OpenChapterStart);
            LockedBonus[6].SetActive(!dataManager.limiterItems.OpenChapterStart);

            UISprite sprite1 = LockedCollider[5].gameObject.GetComponent<UISprite>();

            if (dataManager.limiterItems.OpenAllEpisode)
            {
                LockedCollider[i].enabled = false;
                sprite1.color = new Color(1f, 1f, 1f, 1f);
                OpenedBonus[7].SetActive(true);
                LockedBonus[7].SetActive(false);
            }
            else
            {
                // While locked, this sprite is full colour only after every scenario has been read
                // and half brightness before that, matching the gate in Bonus8.
                if (dataManager.isCompleteAllScenarioRead())
                {
                    sprite1.color = new Color(1f, 1f, 1f, 1f);
                }
                else
                {
                    sprite1.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                }
                OpenedBonus[7].SetActive(false);
                LockedBonus[7].SetActive(true);
            }
        }

        /// <summary>
        /// Buttons use 1-based numbers and OnBonus subtracts one, so Bonus6 selects index 5, the
        /// backlog.
        /// </summary>
        public void Bonus1()
        {
            OnBonus(1);
        }
        public void Bonus2()
        {
            OnBonus(2);
        }
        public void Bonus3()
        {
            OnBonus(3);
        }
        public void Bonus4()
        {
            OnBonus(4);
        }
        public void Bonus5()
        {
            OnBonus(5);
        }
        public void Bonus6()
        {
            OnBonus(6);
        }
        public void Bonus7()
        {
            OnBonus(7);
        }
        public void Bonus8()
        {
            // The extra episodes can only be bought after all scenarios are read; before that a
            // notice is shown instead of the purchase popup.
            if (!dataManager.isCompleteAllScenarioRead())
            {
                this.OnBonusAllRead();
            }
            else
            {
                OnBonus(8);
            }
        }

        private void OnBonusAllRead()
        {
            TwoButtonPopup popup = TwoButtonPopup.Create();
            popup.SetTexts("[FFB400]！[-] 確認 [FFB400]！", "[321400]追加エピソードを読むには、本編のクリアが必要です。\n\nまずは本編をお楽しみください。");
            popup.SetButtonLeft("ＯＫ", () => {} );
            return;
        }

        /// <summary>
        /// ボーナスポップアップメニュー
        /// </summary>
        /// <param name="id"></param>
        private void OnBonus(int id)
        {
            if (!dataManager.canDoAfterTouch()) return;

            // The index is kept in openBonusID because OnOpenFunction, the popup callback, takes
            // no argument.
            id--;
            openBonusID = id;

            string strMessage = "必要クリスタル数：" + CrystalCost[openBonusID]
                + "\n所有クリスタル数：" + dataManager.limiterItems.CrystalNum;

            // Cost is compared against the owned count; for example cost 30 with 20 owned shows
            // the shortage popup with a shop button, while 30 owned is enough to get the confirm
            // popup.
            if (dataManager.limiterItems.CrystalNum < CrystalCost[openBonusID])
            {
                // No Crystal
                TwoButtonPopup popup = TwoButtonPopup.Create();
                popup.SetTexts("クリスタルが足りません", "機能解放に必要な数の\nクリスタルを持っていません\n\n" + strMessage);
                popup.SetButtonLeft("ショップ", OnGoShop);
                popup.SetButtonRight("キャンセル", Dummy);
            }
            else
            {
                // Can Open if you use crystal.
                TwoButtonPopup popup = TwoButtonPopup.Create();
                popup.SetTexts("ボーナス機能解放", "クリスタルを使用して\nこの機能を解放します\nよろしいですか？\n\n" + strMessage);
                popup.SetButtonLeft("決定", OnOpenFunction);
                popup.SetButtonRight("キャンセル", Dummy);
            }
        }

        /// <summary>
        /// ボーナスを消費して機能を解放
        /// </summary>
        public void OnOpenFunction()
        {
            // openBonusID stays -1 until a bonus button has been pressed, so the callback does
            // nothing before that.
            if (openBonusID >= 0)
            {
                // Crystals are deducted for any selected index, before the switch unlocks the
                // feature.
                dataManager.limiterItems.AddCrystalNum(-CrystalCost[openBonusID]);

                switch (openBonusID)
                {
                    // Indices 0 to 4 map to queue types use_crystal_saveslot_1 to
                    // use_crystal_saveslot_5, one higher than the index.
                    case 0:
                        dataManager.limiterItems.OpenSaveSlot(openBonusID);
                        dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_saveslot_1);
                        break;
                    case 1:
                        dataManager.limiterItems.OpenSaveSlot(openBonusID);
                        dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_saveslot_2);
                        break;
                    case 2:
                        dataManager.limiterItems.OpenSaveSlot(openBonusID);
                        dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_saveslot_3);
                        break;
                    case 3:
                        dataManager.limiterItems.OpenSaveSlot(openBonusID);
                        dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_saveslot_4);
                        break;
                    case 4:
                        dataManager.limiterItems.OpenSaveSlot(openBonusID);
                        dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_saveslot_5);
                        break;
                    case 5:
                        dataManager.limiterItems.SetReadBack();
                        dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_backlog);
                        break;
                    case 6:
                        dataManager.limiterItems.SetChapterStart();
                        dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_chapter_jump);
                        break;
                    case 7:
                        dataManager.limiterItems.SetAllEpisode();
                        dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_episode);
                        break;
                }
            }
        }

        /// <summary>
        /// No-op callback for the Cancel buttons.
        /// </summary>
        public void Dummy() { }

        public void OnGoShop()
        {
            // Reached from the shortage popup; gated by canDoAfterTouch but not by bButtonOK.
            if (!dataManager.canDoAfterTouch()) return;
            SceneChange("Shop", FadeType.Now_Now);
        }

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

        public void Option()
        {
            if (!bButtonOK)
            {
                return;
            }

            if (!dataManager.canDoAfterTouch()) return;
            // The option popup is given MoveRoot, the root that slides in and out.
            OptionPopup.Create(MoveRoot);
        }
		
		/// <summary>
		/// The save data is written once, when this object is destroyed, rather than after each
		/// purchase.
		/// </summary>
		private void OnDestroy() {
			// マネージャー破棄時セーブファイルを書き出す
			dataManager.WriteSaveData();
		}
    }
}
