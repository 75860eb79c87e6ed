/*
 * Shows the five save slots and opens a save popup for the chosen slot or for the auto-save. Start
 * marks each slot locked or open from DataManager's limiter items. When a slot's saved chapter and
 * subchapter point inside chapterInfo, it is labelled with the paragraph title and a shortened
 * last text. Taps go through OnClickSlot: the auto-save opens at once, and a numbered slot opens
 * on its second tap. Long presses go through OnPressSlot to a delete popup, and Back returns to
 * GameMain.
 */
namespace Obnedor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class DataSaveManager : SceneBase
    {
        [SerializeField]
        private GameObject[] LockedSlot;
        [SerializeField]
        private GameObject[] OpenedSlot;
        [SerializeField]
        private GameObject[] OpenedSlotOnObject;

        [SerializeField]
        private UILabel[] OpenedLabel;

        private int activeSlot = -1;
        private DataManager dataManager;

        protected override void OnAwake()
        {
            dataManager = DataManager.GetDataManager();
        }

        private IEnumerator Start()
        {
            for (int iW00 = 0; iW00 < 5; iW00++)

            {
                // スロットが開放されているかどうか
                if (dataManager.limiterItems.isOpenSaveSlot(iW00))
                {
                    // データの中身をチェック
                    ContinueData cd = dataManager.continueData[iW00];
                    // Every open slot starts with the "---" label, and unlike on the load screen
                    // its collider stays on, so empty slots remain tappable.
                    OpenedSlot[iW00].SetActive(true);
                    LockedSlot[iW00].SetActive(false);
                    OpenedSlotOnObject[iW00].SetActive(false);
                    OpenedLabel[iW00].text = "---";

                    // データの内容に問題が無い場合に番号を取得する
                    if (
                        cd.isInitialized() &&
                        cd.Chapter > 0 &&
                        cd.SubChapter > 0 &&
                        dataManager.chapterInfo.Length >= cd.Chapter &&
                        dataManager.chapterInfo[cd.Chapter - 1].ParagraphTitle.Count >= cd.SubChapter
                    )
                    {
                        OpenedLabel[iW00].text = dataManager.chapterInfo[cd.Chapter - 1].ParagraphTitle[cd.SubChapter - 1] + "\n" + EtcFunctions.CutSaveDataText(cd.LastText);
                    }
                }
                else
                {
                    // ロックされているスロットを表示する
                    OpenedSlot[iW00].SetActive(false);
                    LockedSlot[iW00].SetActive(true);
                }
            }

            yield return StartCoroutine(FadeIn());
            NetworkPopup.ShowForceServerAccess();
        }

        void Update()
        {
        }

        public void Slot1Press()
        {
            OnPressSlot(1);
        }

        public void Slot2Press()
        {
            OnPressSlot(2);
        }

        public void Slot3Press()
        {
            OnPressSlot(3);
        }

        public void Slot4Press()
        {
            OnPressSlot(4);
        }

        public void Slot5Press()
        {
            OnPressSlot(5);
        }

        /// <summary>
        /// A long press on a used slot offers to delete it; a deleted slot then shows empty.
        /// </summary>
        private void OnPressSlot(int id)
        {
            DataDeletePopup.Open(this, id, () => {
                // Only the label is reset; the slot stays tappable, unlike on the load screen.
                OpenedLabel[id - 1].text = "---";
            });
        }
        public void Slot1()
        {
            OnClickSlot(1);
        }

        public void Slot2()
        {
            OnClickSlot(2);
        }

        public void Slot3()
        {
            OnClickSlot(3);
        }

        public void Slot4()
        {
            OnClickSlot(4);
        }

        public void Slot5()
        {
            OnClickSlot(5);
        }

        public void AutoSlot()
        {
            // 0 stands for the auto-save, which OnClickSlot opens without a second tap.
            OnClickSlot(0);
        }

        private void OnClickSlot(int id)
        {
            // ボタンクリック時のポップアップ表示中、アニメーション中か
            if (!dataManager.canDoAfterTouch())
            {
                return;
            }

            for (int iW00 = 0; iW00 < 5; iW00++)
            {
                if (iW00 == (id - 1))
                {
                    // id 0 matches no index, so choosing the auto-save clears every highlight.
                    OpenedSlotOnObject[iW00].SetActive(true);
                }
                else
                {
                    OpenedSlotOnObject[iW00].SetActive(false);
                }
            }

            // A numbered slot opens only on a second tap of the same slot; the first tap just
            // selects it.
            if (id == 0)
            {
                activeSlot = id;
                OpenDataSavePopup();
            }
            else if (activeSlot != id)
            {
                activeSlot = id;
            }
            else
            {
                OpenDataSavePopup();
            }
        }

        private void OpenDataSavePopup()
        {
            Boolean saveable = true;

            GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/DataSavePopup", commonManager.popupRoot);
            DataSavePopup p = obj.GetComponent<DataSavePopup>();

            ContinueData cd;
            // OnClickSlot sets activeSlot before opening the popup, so it is 0 or a slot number
            // here.
            if (activeSlot == 0)
            {
                cd = dataManager.autoSaveData;
            }
            else
            {
                cd = dataManager.continueData[(activeSlot - 1)];
            }
            // データのセーブ出来ない場合は例外
            if (!cd.isInitialized())
            {
                saveable = false;
            }

            // The stored numbers are shown as they are, without clamping, so a slot with Chapter 0
            // shows "0-0"; saveable is false whenever isInitialized reports false.
            p.setInfoText(activeSlot, cd.Chapter + "-" + cd.SubChapter + " " + cd.LastText, saveable);


        }

        public void Guide2()
        {
            // Opening the guide requires a connection here, unlike on the load screen; without one
            // the method returns without opening it.
            if (!CommonManager.TryConnect(null))
            {
                return;
            }
            Application.OpenURL(DataManager.URL_UserGuideSaveSlot);
        }

        public void Back()
        {
            // ボタンクリック時のポップアップ表示中、アニメーション中か
            if (!dataManager.canDoAfterTouch())
            {
                return;
            }
            SceneChange("GameMain");
        }
    }
}
