/*
 * Runs the download screen. After fading in, it requires a network connection, calls
 * StopAndStartDownload on the shared BackDL manager, and then lets Update poll that manager every
 * frame. Update turns BackDL's counters into a progress rate and rotates a loading tip every ten
 * seconds. It reacts once to the final status: on an error it shows a popup that leads to TopMenu,
 * and on success it changes to the scene stored under "SceneFrom". Update does nothing until the
 * start callback sets isBackDLStarted, so progress and status are read only after the download has
 * begun.
 */
namespace Obnedor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class DataDLManager : SceneBase
    {
        /** バージョン */
        public const string SystemVersion = "1.0.0";
        /// <summary>
        /// Key of a next-scene parameter that, when present, replaces the auto-save chapter as the
        /// last chapter argument of the download call.
        /// </summary>
        public const string DOWNLOAD_CHAPTER = "donwloadChapter";
        private MFRequest request;
        private int totalDownloadCount = 0;
        private int downloadCount = 0;
        private bool isLoading = false;
        private string beforeVersion;
        [SerializeField]
        private NowLoadingPopup nowLoadingPopup;
        private BackDL bdl;
        /// <summary>
        /// Latches on the first final status, so each error popup or the success step happens once
        /// even though Update keeps running.
        /// </summary>
        private bool bFinish = false;

        private bool isStart = false;
        private int initialDownloadCount;
        private bool isBackDLStarted = false;
        private int LastCount;
        public bool isFinished
        {
            get;
            private set;
        }
        private bool isLoadingFinish = false;
        private List<string> comment;
        /// <summary>
        /// Seconds accumulated toward the next tip; starting at 4 with a threshold of 10, the first
        /// tip appears about 6 seconds after the download starts and later ones every 10 seconds.
        /// </summary>
        private float StockTime = 4;
        /// <summary>
        /// Index of the tip shown last; -1 means none, so the first draw is accepted at once.
        /// </summary>
        private int iLastComment = -1;
        private IEnumerator Start()
        {
            nowLoadingPopup.SetCompleteRate(0);
            yield return StartCoroutine(FadeIn());


            // Without a connection TryConnect returns false and Start stops here; the callback
            // passed in changes to TopMenu.
            if (!CommonManager.TryConnect(() =>
            {
                SceneChange("TopMenu");
            }))
            {
                yield break;
            }

            bdl = commonManager.GetOptionManager<BackDL>();

            global::Debug.Log("awake on DataDLManager");

            // DL当初に位置を確認する
            DataManager dataManager = DataManager.GetDataManager();
            ContinueData savedata = dataManager.autoSaveData;
            // By default the chapter of the auto-save is used, unless another scene supplied
            // DOWNLOAD_CHAPTER.
            int endChapter = savedata.Chapter;

            if (dataManager.ContainsNextSceneParam(DOWNLOAD_CHAPTER))
            {
                endChapter = (int)dataManager.GetNextSceneParam(DOWNLOAD_CHAPTER, true);

            }
            // This callback is the only place isBackDLStarted becomes true, which is what lets
            // Update start reading progress.
            bdl.StopAndStartDownload(Aspect.isOverFULLHDbyWidth(), false, 6, 1, endChapter, () =>
            {
                global::Debug.Log("start back dl");
                isBackDLStarted = true;

            });
        }


        void Update()
        {
            if (!isBackDLStarted)
            {
                return;
            }
            // Checked before the progress code, so on the frame after success was seen the screen
            // leaves for the stored origin, or for TopMenu when none is stored.
            if (isLoadingFinish)
            {
                string next = (string)DataManager.GetDataManager().GetNextSceneParam("SceneFrom", true);
                if (string.IsNullOrEmpty(next))
                {
                    next = "TopMenu";
                }
                SceneChange(next);
                return;
            }

            StockTime = StockTime + Time.deltaTime;

            if (bdl != null)

            {
                float rate = 0;
                if (bdl.totalDownloadCount > 0)
                {
                    // The first frame with a pending count records the baseline. For example,
                    // eternalCount 40 and totalDownloadCount 60 give initialDownloadCount 40 and a
                    // total of 100, and the rate stays 0 for that frame.
                    if (!isStart)
                    {
                        isStart = true;
                        initialDownloadCount = bdl.eternalCount;
                        totalDownloadCount = bdl.eternalCount + bdl.totalDownloadCount;
                    }
                    else
                    {
                        // Progress is measured from the baseline, so files finished before this
                        // screen do not count; continuing the example, eternalCount 70 gives (70 -
                        // 40) / (100 - 40) = 0.5.
                        rate = (float)(bdl.eternalCount - initialDownloadCount) / (float)(totalDownloadCount - initialDownloadCount);
                    }
                }
                else if (isStart)
                {
                    // When the pending count drops to zero after the baseline was taken, the same
                    // formula still runs, so the bar can reach its final value.
                    rate = (float)(bdl.eternalCount - initialDownloadCount) / (float)(totalDownloadCount - initialDownloadCount);
                }
                nowLoadingPopup.SetCompleteRate(rate);
                if (StockTime >= 10)
                {
                    // Subtracting rather than resetting keeps the time beyond the threshold, so
                    // uneven frame times do not push the next tip later.
                    StockTime -= 10;
                    if (comment == null)
                    {
                        comment = new List<string>();
                        comment.Add("羽根は午前4時に回復します\n朝がくるのをお待ち下さい…");
                        comment.Add("【招待】で羽根やクリスタルをプレゼント。\nトップメニューのinviteからどうぞ。");
                        comment.Add("【バックログ(読み戻し)】はクリスタルで解放できます。うっかり読み飛ばすあなたに");
                        comment.Add("【Chapter(章ジャンプ)】はクリスタルで解放できます。縦横無尽に飛び回りたいあなたに。");
                        comment.Add("【任意セーブ】はクリスタルで解放できます。\n好きなところで立ち止まりたいあなたに。");
                        comment.Add("クリスタルや羽根はショップで購入できます。\nいつでもお立ち寄りくださいませ。");
                        comment.Add("毎日補充される羽根は４枚までしかためておけません。\n使い切るべし。");
                        comment.Add("【不死鳥の羽根を購入】＆\n【招待】で、プレミアムピクチャープレゼント！\nプレミアムな粗品をどうぞ。");
                        comment.Add("【不死鳥の羽根】購入で、お話が読み放題、機能も解放し放題！\nフリーダムをあなたに。");
                        comment.Add("金の羽根はまとめて購入する方がお得です。\nでも、１枚ずつも買えます。");
                        comment.Add("クリスタルを購入するなら、羽根とのセットがお得です。ご購入は計画的に。");
                        comment.Add("羽根の消費確認はオフにすることもできます。\n確認なしならノーストレス！");
                        comment.Add("音量はスマートフォン本体での変更をお願いします。多くの場合、ボタンは側面に。");
                        comment.Add("持っていたらよかったと思うもの……塩、胡椒、歩数計。\n\n　　　　　　　byドロシー");
                        comment.Add("ご迷惑をおかけしております\nただいま、絶賛ロード中です");
                        comment.Add("この画面を見ずに終わるひともいるわけで、つまり、これは小さな奇跡。\n…いいことあるかも。");
                        comment.Add("ようこそ、オズの国へ！\n黄色い煉瓦道はまだまだ続きます…。");
                        comment.Add("「ロード中だヨ。\n　もうちょっと待ってネー」\n\n　　　　　　　by　クロウ");
                        comment.Add("【バックログ(読み戻し)】解放後…上にフリックで既読文章が確認できます。\n上に「さっ」です。");
                    }

                    // Draws again until the index differs from the previous one, so the same tip
                    // is never shown twice in a row; this needs the list to hold more than one
                    // entry.
                    while (true)
                    {
                        int rand = (int)ObnedorTools.random10000(comment.Count);
                        if (rand != iLastComment)
                        {
                            iLastComment = rand;
                            break;
                        }
                    }
                    nowLoadingPopup.SetComment(comment[iLastComment]);
                }
            }
            

            // Status is checked only after the progress update; while it is Loading, nothing else
            // happens this frame.
            if (bdl == null)
            {
                return;
            }
            else if (bdl.Status == BackDL.STATUS.Loading)
            {
                return;
            }
            else if (bdl.Status == BackDL.STATUS.ErrorEnd)
            {
                if (!bFinish)
                {
                    PopupNetConnectionError();
                }
                bFinish = true;
            }
            else if (bdl.Status == BackDL.STATUS.FullCapacity)
            {
                if (!bFinish)
                {
                    PopupFullCapacityError();
                }
                bFinish = true;
            }
            else if (bdl.Status == BackDL.STATUS.Success)

            {
                if (!bFinish)
                {
                    // The bar is forced to full, and isLoadingFinish makes the next Update change
                    // the scene.
                    nowLoadingPopup.SetCompleteRate(1);
                    isLoadingFinish = true;
                }
                bFinish = true;
            }
        }

        /// <summary>
        /// 接続エラーポップアップ
        /// </summary>
        private void PopupNetConnectionError()
        {
            TwoButtonPopup p = TwoButtonPopup.Create();

            p.SetTexts("エラー", "通信エラーが発生しました" + "\n" + "通信が安定した状態にして" + "\n" + "もう一度お試しください");
            p.SetButtonLeft("戻る", OnPopupOK);
        }

        /// <summary>
        /// DLコンテンツに必要な容量が満たしていない場合のポップアップ
        /// </summary>
        private void PopupFullCapacityError()
        {
            TwoButtonPopup p = TwoButtonPopup.Create();
            p.SetTexts("エラー", "端末の容量が一杯のためデータを保存できません。空き容量を確認の上もう一度お試し下さい。");
            p.SetButtonLeft("戻る", OnPopupOK);
        }

        /// <summary>
        /// Both error popups use this handler, so every failure leaves the download screen for
        /// TopMenu.
        /// </summary>
        public void OnPopupOK()
        {
            // トップページに戻します
            SceneChange("TopMenu");

        }
    }
}
