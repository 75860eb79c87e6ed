/*
 * Shows the five save slots for loading and opens a load popup for the chosen one. Start sets each
 * slot to locked, empty or filled from DataManager's limiter items, save data and chapter info,
 * then fades in. Taps pass through OnClickSlot, which highlights the slot and opens the popup for
 * activeSlot on a second tap of the same slot. Long presses go through OnPressSlot to a delete
 * popup. Back returns to the scene stored under "SceneFrom", or to TopMenu when none is stored.
 */
namespace Obnedor
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class DataLoadManager : SceneBase
    {
        [SerializeField]
        private GameObject[] LockedSlot;
        [SerializeField]
        private GameObject[] OpenedSlot;
        [SerializeField]
        private GameObject[] OpenedSlotOnObject;

        [SerializeField]
        private UILabel[] OpenedLabel;

        /// <summary>
        /// Slot chosen by the last tap: -1 before any tap, 0 for the auto-save, and 1 to 5 for the
        /// numbered slots, matching the ids the button handlers pass.
        /// </summary>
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
                    // Stored chapter and subchapter are one-based; they become zero-based indices
                    // clamped at 0, so a stored 0 reads the first entry instead of index -1.
                    int iChapter = cd.Chapter - 1;
                    if (iChapter < 0)
                    {
                        iChapter = 0;
                    }
                    int iSubChapter = cd.SubChapter - 1;
                    if (iSubChapter < 0)
                    {
                        iSubChapter = 0;
                    }

                    global::Debug.Log("filename is " + cd.Filename);

                    // データの内容に問題が無い場合に番号を取得する
                    if (cd.isInitialized())
                    {
                        OpenedSlot[iW00].SetActive(true);
                        OpenedLabel[iW00].text = "---";
                        // The title is read only when both indices fall inside chapterInfo;
                        // otherwise the label keeps "---". For example, Chapter 4 becomes index 3
                        // and needs a chapterInfo.Length of at least 4.
                        if (dataManager.chapterInfo.Length > iChapter && dataManager.chapterInfo[iChapter].ParagraphTitle.Count > iSubChapter)
                        {
                            OpenedLabel[iW00].text = dataManager.chapterInfo[iChapter].ParagraphTitle[iSubChapter] + "\n" + EtcFunctions.CutSaveDataText(cd.LastText);
                        }
                        LockedSlot[iW00].SetActive(false);
                        OpenedSlotOnObject[iW00].SetActive(false);
                    }
                    else
                    {
                        OpenedSlot[iW00].SetActive(true);
                        OpenedLabel[iW00].text = "---";
                        LockedSlot[iW00].SetActive(false);
                        OpenedSlotOnObject[iW00].SetActive(false);
                        // A slot with no usable data stays visible, but its collider is turned off
                        // so it cannot be tapped.
                        BoxCollider bc = OpenedSlot[iW00].GetComponentInChildren<BoxCollider>();
                        bc.enabled = false;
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
                // Ids are one-based while the arrays are zero-based, hence id - 1; the collider is
                // disabled just as for an empty slot in Start.
                OpenedLabel[id - 1].text = "---";
                OpenedSlot[id - 1].GetComponentInChildren<BoxCollider>().enabled = false;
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

        private void OnClickSlot(int id)
        {
            if (!dataManager.canDoAfterTouch())
            {
                return;
            }
            for (int iW00 = 0; iW00 < 5; iW00++)
            {
                // Only the tapped slot is highlighted; id 0 matches no index, so the auto-save
                // turns every highlight off.
                if (iW00 == (id - 1))
                {
                    OpenedSlotOnObject[iW00].SetActive(true);
                }
                else
                {
                    OpenedSlotOnObject[iW00].SetActive(false);
                }
            }

            // The auto-save opens at once, while a numbered slot needs two taps: the first selects
            // it and the second on the same slot opens the popup. For example, tapping 2 then 3
            // only selects 3, and tapping 3 again opens it.
            if (id == 0)
            {
                activeSlot = id;
                OpenDataLoadPopup();
            }
            else if (activeSlot != id)
            {
                activeSlot = id;
            }
            else
            {
                OpenDataLoadPopup();
            }
        }


        private void OpenDataLoadPopup()
        {

            GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/DataLoadPopup", commonManager.popupRoot);
            DataLoadPopup p = obj.GetComponent<DataLoadPopup>();

            ContinueData cd;
            // OnClickSlot sets activeSlot before every call here, so it is 0 or a slot number and
            // never -1.
            if (activeSlot == 0)
            {
                cd = dataManager.autoSaveData;
            }
            else
            {
                cd = dataManager.continueData[(activeSlot - 1)];
            }
            int iChapter = cd.Chapter - 1;
            if (iChapter < 0)
            {
                iChapter = 0;
            }
            int iSubChapter = cd.SubChapter - 1;
            if (iSubChapter < 0)
            {
                iSubChapter = 0;
            }

            // The clamped indices are turned back into one-based numbers, so Chapter 3 and
            // SubChapter 2 show "3-2" followed by the last text, and a stored 0 shows as 1.
            string str = ((iChapter + 1) + "-" +

                 (iSubChapter + 1) + " " +
                 cd.LastText);
            p.setInfoText(activeSlot, str);

        }

        public void Guide2()
        {
            Application.OpenURL(DataManager.URL_UserGuideSaveSlot);
        }

        public void Back()
        {
            // ボタンクリック時のポップアップ表示中、アニメーション中か
            if (!dataManager.canDoAfterTouch())
            {
                return;
            }

            string next = "TopMenu";
            if (dataManager.nextSceneParam.ContainsKey("SceneFrom"))
            {
                if (dataManager.nextSceneParam["SceneFrom"].ToString().Length > 0)
                {
                    next = dataManager.nextSceneParam["SceneFrom"].ToString();
                }
            }
            // The stored origin is cleared so it is used once; a later Back with no new origin
            // goes to TopMenu.
            dataManager.nextSceneParam["SceneFrom"] = string.Empty;
            SceneChange(next);
        }
    }
}
