/*
 * Reveals horizontal bands one after another from top to bottom, each growing vertically. Each
 * band's tween lasts longer than the gap between starts, so several bands overlap. action divides
 * twtTime by the band count to get the start gap, makes each tween ten gaps long, and staggers the
 * delays. It then waits until the last band finishes unless skipping, and destroys the template
 * stored by OnAwake.
 */
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// フェードアウト_《op6》
    /// </summary>
    public class FadeOut_op6 : FadeOutBase
    {
        #region SerializeField

        [SerializeField]
        private UISprite tex;              // フェードアウト用の色

        private GameObject texSample;      // クローン用

        [SerializeField]
        private float[] speed;             // フェードの時間

        #endregion

        private UITweener tw;

        private float twtTime = 0.1f;      // 再生時間

        #region Initializer

        protected override void OnAwake()
        {
            texSample = tex.gameObject;
        }

        protected override void action()
        {
            // Example: twtTime 0.5, Height 960 and tex.height 96 give 10 bands, so sizeY is 0.05
            // seconds between starts and SizeY is 0.5 seconds per band.
            float sizeY = twtTime / (Height / tex.height); // 一つにつき、かける時間
            float SizeY = sizeY * 10;                      // 一つにつき、実際に動く時間
            float delay = 0;                               // 一つにつき、かける遅延
            tex.depth = depth;

            var yCount = 0;
            while (yCount < Height)
            {
                MakeCopy(yCount, delay, SizeY);
                // In the example the delays run 0, 0.05, ..., 0.45.
                delay += sizeY;
                yCount += tex.height;
            }
            // The loop adds one gap too many, so this brings delay back to the last band's start,
            // 0.45 in the example.
            delay -= sizeY;

            if (Skip == true)
            {
            }
            else
            {
                // The wait ends when the last band finishes: 0.45 + 0.5 = 0.95 seconds in the
                // example.
                mActor.StartWaitLoop(delay + SizeY);
            }
            // ダミーは削除
            Destroy(texSample);
        }

        // Deray :生成してから、動くまでの遅延
        private void MakeCopy(int y, float Deray, float Duration)
        {
            var nex = Instantiate(texSample) as GameObject;

            nex.transform.parent = transform;
            nex.transform.localRotation = Quaternion.identity;
            nex.transform.localScale = new Vector3(1f, 0f, 1f);
            nex.transform.localPosition = new Vector3(0f, -y, 0f);

            if (Skip == true)
            {
                // With skip, bands are full size at once and no delay applies.
                nex.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                // The tween is held in tw only to set its start delay; afterwards tw refers to the
                // last band's tween.
                tw = TweenScale.Begin(nex, Duration, new Vector3(1f, 1f, 1f));
                tw.delay = Deray;
            }
        }

        protected override void initParam(Actor act)
        {
            transform.localPosition = new Vector3(-(Width - 640) / 2, (Height - 960) / 2, transform.localPosition.z);
        }

        #endregion

        protected override void setColor(ScriptsParameter.Col col)
        {
            tex.color = sp.GetColor((ScriptsParameter.Col)col);
        }

        protected override void setSpeed(int idx)
        {
            if ((idx >= 0) && (idx < speed.Length)) twtTime = speed[idx];
        }
    }
}
