/*
 * Combines two strip fades. Clones of tex1 form horizontal bands that grow vertically down the
 * height, and clones of tex2 form vertical strips that grow horizontally across the width, all
 * starting together with the same duration. OnAwake stores both templates, setColor tints both
 * with one colour, and setSpeed picks the duration. action builds the bands and then the strips,
 * waits once for twtTime unless skipping, and destroys both templates, so it can run only once per
 * instance.
 */
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// フェードアウト_《op5》
    /// </summary>
    public class FadeOut_op5 : FadeOutBase
    {
        #region SerializeField

        [SerializeField]
        private UITexture tex1;        // ダミー用

        [SerializeField]
        private UITexture tex2;        // ダミー用

        private GameObject texSample1; // クローン用

        private GameObject texSample2; // クローン用

        [SerializeField]
        private float[] speed;         // フェードの時間

        #endregion

        private float twtTime = 0.1f;  // 再生時間

        #region Initializer

        protected override void OnAwake()
        {
            texSample1 = tex1.gameObject;
            texSample2 = tex2.gameObject;
        }

        protected override void action()
        {
            // Both templates take the depth before cloning, so every copy inherits it.
            tex1.depth = depth;
            tex2.depth = depth;

            var yCount = 0;
            // Bands are spaced by tex1.height; Height 960 with tex1.height 240 gives four bands,
            // at y = 0, 240, 480 and 720.
            while (yCount < Height)
            {
                MakeCopy1(yCount, twtTime);
                yCount += tex1.height;
            }
            var xCount = 0;
            // Strips are spaced by tex2.width; tex2.width, like tex1.height above, must be
            // positive for the loop to end.
            while (xCount < Width)
            {
                MakeCopy2(xCount, twtTime);
                xCount += tex2.width;
            }
            if (Skip == true)
            {
            }
            else
            {
                // Bands and strips share twtTime, so a single wait covers both sets.
                mActor.StartWaitLoop(twtTime);
            }

            // ダミーは削除
            Destroy(texSample1);
            Destroy(texSample2);
        }

        private void MakeCopy1(int y, float Duration)
        {
            var nex = Instantiate(texSample1) as GameObject;

            nex.transform.parent = transform;
            nex.transform.localRotation = Quaternion.identity;

            // A zero y scale hides the band until its tween grows it.
            nex.transform.localScale = new Vector3(1f, 0f, 1f);
            // A negative y places each band below the previous one in local space.
            nex.transform.localPosition = new Vector3(0f, -y, 0f);

            if (Skip == true)
            {
                nex.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
               TweenScale.Begin(nex, Duration, new Vector3(1f, 1f, 1f));
            }
        }

        private void MakeCopy2(int x, float Duration)
        {
            var nex = Instantiate(texSample2) as GameObject;

            nex.transform.parent = transform;
            nex.transform.localRotation = Quaternion.identity;

            // A zero x scale hides the strip until its tween widens it.
            nex.transform.localScale = new Vector3(0f, 1f, 1f);
            nex.transform.localPosition = new Vector3(x, 0f, 0f);

            if (Skip == true)
            {
                nex.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                TweenScale.Begin(nex, Duration, new Vector3(1f, 1f, 1f));
            }
        }

        protected override void initParam(Actor act)
        {
            transform.localPosition = new Vector3(-(Width - 640) / 2, (Height - 960) / 2, transform.localPosition.z);
        }

        protected override void setColor(ScriptsParameter.Col col)
        {
            // Both templates get the same colour, so bands and strips match.
            tex1.color = sp.GetColor((ScriptsParameter.Col)col);
            tex2.color = sp.GetColor((ScriptsParameter.Col)col);
        }

        /// <summary>
        /// speedにて、時間を決める
        /// </summary>
        /// <param name="idx"></param>
        protected override void setSpeed(int idx)
        {
            // An out-of-range index keeps the current twtTime.
            if ((idx >= 0) && (idx < speed.Length)) twtTime = speed[idx];
        }

        #endregion
    }
}
