/*
 * Counts countDown down from startTime once TimerStart is called, using the chosen TimeMode each
 * frame, calls onUpdate on every running frame and calls onComplete when it reaches zero.
 * TimerStop halts it early and can fire onComplete itself, and SelfDestroyOnComplete destroys the
 * GameObject after onComplete has run.
 */
using UnityEngine;
using System;

namespace Obnedor
{
    public class CountDownTimer : MonoBehaviour
    {
        // 計算方式
        public TimeMode timeMode = TimeMode.DeltaTime;
        public enum TimeMode
        {
            DeltaTime,            //  Time.deltaTime
            SmoothDeltaTime,      //  Time.smoothDeltaTime
            DeltaTimeWithSuspend  //  Time.deltaTimeとサスペンド下でも計算可能
        }

        public float countDown { get; private set; }
        public float startTime = 0;

        public delegate void CountDownTimerEvent(CountDownTimer timer);

        public CountDownTimerEvent onComplete;
        public CountDownTimerEvent onUpdate;

        // サスペンド下での計算に使用
        private long oldMilliSecond;

        public bool isTimer { get; private set; }

        public bool SelfDestroyOnComplete = false;


        // Use this for initialization
        void Start()
        {
            Reset();
        }

        void Update()
        {
            if (isTimer)
            {
                // 計算方式別に時間を減算する
                switch (timeMode)
                {
                    case TimeMode.DeltaTime:
                        countDown -= Time.deltaTime;
                        break;

                    case TimeMode.SmoothDeltaTime:
                        countDown -= Time.smoothDeltaTime;
                        break;

                    case TimeMode.DeltaTimeWithSuspend:
                        {
                            // Uses wall-clock ticks of 100 ns, 10,000,000 per second, so a
                            // 2-second suspend shows up as 20,000,000 ticks and subtracts 2.0 at
                            // once; the field stores ticks, not milliseconds.
                            long ticks = DateTime.Now.Ticks;
                            long delta = ticks - oldMilliSecond;
                            countDown -= (delta / 10000000.0f);
                            oldMilliSecond = ticks;
                        }
                        break;
                }

                // アップデート時の処理があれば実行
                if (onUpdate != null)
                {
                    // onUpdate runs before the zero check, so on the last frame it can see a
                    // negative countDown.
                    onUpdate(this);
                }

                // 時間切れの場合の処理
                if (countDown <= 0)
                {
                    // Clamped to 0 before onComplete runs; the GameObject is destroyed only when
                    // an onComplete handler is set, and isTimer is cleared either way.
                    countDown = 0;
                    if (onComplete != null)
                    {
                        onComplete(this);

                        if (SelfDestroyOnComplete)
                        {
                            GameObject.Destroy(this.gameObject);
                        }
                    }

                    isTimer = false;
                }
            }
        }

        /// <summary>
        /// カウントダウンの開始時間をもとに戻す
        /// </summary>
        public void Reset()
        {
            // Leaves isTimer alone, so a running timer restarts from startTime; because Start
            // calls this, startTime must be set before the first frame.
            countDown = startTime;
            oldMilliSecond = DateTime.Now.Ticks;
        }

        /// <summary>
        /// タイマースタート
        /// </summary>
        public void TimerStart()
        {
            countDown = startTime;
            // Refreshing the tick base keeps DeltaTimeWithSuspend from subtracting time that
            // passed before the start.
            oldMilliSecond = DateTime.Now.Ticks;
            isTimer = true;
        }

        /// <summary>
        /// タイマーストップ
        /// </summary>
        /// <param name="callOnComplete">true時はonCompleteが登録されていれば実行する</param>
        public void TimerStop(bool callOnComplete=false)
        {
            isTimer = false;
            // With callOnComplete true, onComplete fires even if time remains; countDown keeps its
            // remaining value, and only a negative value becomes 0.
            if (countDown <= 0)
            {
                countDown = 0;
            }

            if( callOnComplete )
            {
                if (onComplete != null)
                {
                    onComplete(this);

                    if (SelfDestroyOnComplete)
                    {
                        GameObject.Destroy(this.gameObject);
                    }
                }
            }
        }

        void OnDestroy()
        {
            // アクセス出来なかった参照を削除
            onUpdate = null;
            onComplete = null;
        }
    }
}
