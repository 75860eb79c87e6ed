/*
 * Re-downloads content while showing progress and loading tips. It downloads either the single
 * chapter named by the "ReDLChapter" next-scene parameter or everything. Start checks the
 * connection and clears BackDL's progress unless the "ReDLNoReset" parameter is set. It then
 * starts one of two coroutines, which wait either for Update to report success or for the Cancel
 * button. Update shares the progress, tip and status logic of the initial download screen, but on
 * success it only sets isLoadingFinish and leaves the scene change to the coroutine. Cancelling or
 * hitting a network error sets "ReDLNoReset", so the next visit resumes instead of starting over.
 */
namespace Obnedor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class DataReDLManager : SceneBase
    {
        /** 再DLの章をしていすることのできる文言 */
        public const string NEXT_SCENE_PARAM_KEY = "ReDLChapter";
        /// <summary>
        /// When this key is present on entry, BackDL progress is kept; Start removes it, so it
        /// affects only one entry.
        /// </summary>
        public const string NEXT_SCENE_PARAM_KEY_NO_RESET = "ReDLNoReset";
        /** バージョン */
        public const string SystemVersion = "1.0.0";
        private MFRequest request;
        private int totalDownloadCount = 0;
        private int downloadCount = 0;
        private bool isLoading = false;
        private string beforeVersion;
        [SerializeField]
        private NowLoadingPopup nowLoadingPopup;
        [SerializeField]
        private UIWidget cancelButton;

        private BackDL bdl;
        private bool bFinish = false;

        private bool isStart = false;
        private int initialDownloadCount;
        private bool isBackDLStarted = false;
        public bool isFinished
        {
            get;
            private set;
        }
        /// <summary>
        /// Set by the cancel button and read both by the running coroutine and by the error popups.
        /// </summary>
        private bool cancel = false;
        private bool isLoadingFinish = false;
        private List<string> comment;
        private float StockTime = 4;
        private int iLastComment = -1;
        private IEnumerator Start()
        {
            nowLoadingPopup.SetCompleteRate(0);
            yield return StartCoroutine(FadeIn());


            if (!CommonManager.TryConnect(() =>
            {
                SceneChange("TopMenu");
            }))
            {
                yield break;
            }

            bdl = commonManager.GetOptionManager<BackDL>();

            // システムコールでDLを再起動した場合に進捗を初期化しない
            if (!dataManager.ContainsNextSceneParam(NEXT_SCENE_PARAM_KEY_NO_RESET))
            {
                bdl.ResetLoading();
            }
            // Removed whether or not it was present, so a later entry resets progress unless the
            // key is added again.
            dataManager.RemoveNextSceneParam(NEXT_SCENE_PARAM_KEY_NO_RESET);

            int chapter = 0;
            object param = dataManager.GetNextSceneParam(NEXT_SCENE_PARAM_KEY, false);

            if (param != null)
            {
                // A chapter of 0 or less, or no parameter at all, falls through to downloading
                // everything.
                chapter = ObnedorTools.ToInt(param);
                if (chapter > 0)
                {
                    StartCoroutine(StartSingleDL(chapter));
                    yield break;
                }
            }
            StartCoroutine(StartAllDL());
        }

        private IEnumerator StartAllDL()
        {
            // This call takes no chapter arguments, unlike the one in StartSingleDL.
            bdl.StopAndStartDownload(Aspect.isOverFULLHDbyWidth(), true, 6, () =>
            {
                isBackDLStarted = true;
            });

            // Polls once per frame. Update sets isLoadingFinish on success, and the Cancel button
            // sets cancel, which takes effect on the next iteration.
            while (!isLoadingFinish)
            {
                if (cancel)
                {
                    // The download is stopped and "ReDLNoReset" is set before leaving, so coming
                    // back here resumes it instead of resetting.
                    bdl.Stop(false);
                    dataManager.AddNextSceneParam(NEXT_SCENE_PARAM_KEY_NO_RESET, true);
                    NextScene();
                    yield break;
                }
                yield return null;
            }
            Finish();
        }

        private IEnumerator StartSingleDL(int chapter)
        {
            // The requested chapter is passed as both chapter arguments.
            bdl.StopAndStartDownload(Aspect.isOverFULLHDbyWidth(), true, 6, chapter, chapter, () =>
            {
                isBackDLStarted = true;

            });

            while (!isLoadingFinish)
            {
                if (cancel)
                {
                    bdl.Stop(false);
                    dataManager.AddNextSceneParam(NEXT_SCENE_PARAM_KEY_NO_RESET, true);
                    NextScene();
                    yield break;
                }
                yield return null;
            }
            Finish();
        }

        private void Finish()
        {
            // Fades the progress popup and the cancel button to transparent over one second, so
            // only the completion popup remains.
            TweenAlpha.Begin(nowLoadingPopup.gameObject, 1, 0);
            TweenAlpha.Begin(cancelButton.gameObject, 1, 0);

            // 完了ポップアップ表示

            TwoButtonPopup tb = TwoButtonPopup.Create();
            tb.SetTexts("ダウンロード完了", "ダウンロードが完了しました。");
            // The scene changes only after OK is pressed.
            tb.SetButtonLeft("OK", () =>
            {
                NextScene();
            });
        }

        private void NextScene()
        {
            string next = string.Empty;
            // The origin stored under "SceneFrom" is used when present and non-empty; otherwise
            // the screen goes to TopMenu.
            object param = dataManager.GetNextSceneParam("SceneFrom", true);

            if (param != null)
            {
                next = param.ToString();
            }

            if (next.Equals(string.Empty))
            {
                next = "TopMenu";
            }
            // Clearing the chapter request makes a later entry download everything unless a new
            // chapter is given, and emptying "SceneFrom" keeps this origin from being reused.
            dataManager.RemoveNextSceneParam(NEXT_SCENE_PARAM_KEY);
            dataManager.AddNextSceneParam("SceneFrom", string.Empty);

            SceneChange(next);
        }

        public void Cancel()
        {
            // Only sets the flag; the waiting coroutine stops BackDL on its next iteration.
            cancel = true;
        }

        void Update()
        {
            if (!isBackDLStarted)
            {
                return;
            }
            // Starts at 4, so the first tip appears after about 6 seconds and later ones every 10
            // seconds.
            StockTime = StockTime + Time.deltaTime;

            if (bdl != null)
            {
                float rate = 0;
                if (bdl.totalDownloadCount > 0)
                {
                    if (!isStart)
                    {
                        // The baseline excludes work done before this screen. For example,
                        // eternalCount 10 with 30 pending gives a total of 40, and a later
                        // eternalCount of 25 gives (25 - 10) / (40 - 10) = 0.5.
                        isStart = true;
                        initialDownloadCount = bdl.eternalCount;
                        totalDownloadCount = bdl.eternalCount + bdl.totalDownloadCount;
                    }
                    else
                    {
                        rate = (float)(bdl.eternalCount - initialDownloadCount) / (float)(totalDownloadCount - initialDownloadCount);
                    }
                }
                else if (isStart)
                {
                    rate = (float)(bdl.eternalCount - initialDownloadCount) / (float)(totalDownloadCount - initialDownloadCount);
                }
                nowLoadingPopup.SetCompleteRate(rate);
                if (StockTime >= 10)
                {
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

                    // Redraws until the index differs from the last one, so a tip never repeats
                    // back to back.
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
                // bFinish makes each final status act once, even though Update keeps polling.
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
                    nowLoadingPopup.SetCompleteRate(1);
                    // Success only sets the flag; the waiting coroutine sees it and calls Finish.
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
            // No popup is shown after a cancel, because the coroutine is already leaving the
            // scene.
            if (cancel)//●キャンセルされました
            {
                return;//●キャンセルされました
            }
            // Progress is kept and the scene reloads itself, so the retry continues the same
            // download; the chapter request is not removed on this path.
            dataManager.AddNextSceneParam(NEXT_SCENE_PARAM_KEY_NO_RESET, true);
            TwoButtonPopup p = TwoButtonPopup.Create();

            p.SetTexts("エラー", "通信エラーが発生しました" + "\n" + "通信が安定した状態にして" + "\n" + "もう一度お試しください");
            p.SetButtonLeft("戻る", () =>
            {
                SceneChange("DataReDL", FadeType.Now_Now);
            });
        }

        /// <summary>
        /// DLコンテンツに必要な容量が満たしていない場合のポップアップ
        /// </summary>
        private void PopupFullCapacityError()
        {
            if (cancel)//●キャンセルされました
            {
                return;//●キャンセルされました
            }
            // The chapter request is dropped before returning to TopMenu, so a later visit does
            // not repeat it unless it is asked for again.
            dataManager.RemoveNextSceneParam(NEXT_SCENE_PARAM_KEY);
            TwoButtonPopup p = TwoButtonPopup.Create();
            p.SetTexts("エラー", "端末の容量が一杯のためデータを保存できません。空き容量を確認の上もう一度お試し下さい。");


            p.SetButtonLeft("戻る", () =>
            {
                SceneChange("TopMenu");
            });
        }
    }
}
