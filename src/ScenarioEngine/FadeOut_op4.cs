/*
 * Covers the height with horizontal bands cloned from a template texture, each growing vertically
 * from zero to full scale together. OnAwake stores the template, and setColor and setSpeed tint it
 * and choose the duration. action clones one band per tex.height step down to Height, waits for
 * the shared duration unless skipping, and destroys the template, so the bands can be built only
 * once.
 */
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// フェードアウト_《op4》
    /// </summary>
    public class FadeOut_op4 : FadeOutBase
    {
        #region SerializeField

        [SerializeField]
        private UITexture tex;           // ダミー用

        private GameObject texSample;    // クローン用

        [SerializeField]
        private float[] speed;           // フェードの時間

        #endregion

        private float twtTime = 0.1f;    // 再生時間

        #region Initializer

        protected override void OnAwake()
        {
            texSample = tex.gameObject;
        }

        protected override void action()
        {
            // Set before cloning so that each band copies this depth.
            tex.depth = depth;

            var yCount = 0;
            // Example: Height 960 and tex.height 200 give bands at y offsets 0, 200, 400, 600 and
            // 800, five in all; tex.height must be positive for the loop to finish.
            while (yCount < Height)
            {
                MakeCopy(yCount, twtTime);
                yCount += tex.height;
            }
            if (Skip == true)
            {
            }
            else
            {
                // One wait is enough because every band tweens for the same twtTime.
                mActor.StartWaitLoop(twtTime);
            }

            // ダミーは削除
            Destroy(texSample);
        }

        private void MakeCopy(int y, float Duration)
        {
            var nex = Instantiate(texSample) as GameObject;

            nex.transform.parent = transform;
            nex.transform.localRotation = Quaternion.identity;

            nex.transform.localScale = new Vector3(1f, 0f, 1f);
            // y is negated so that the bands stack downward from this object's origin in local
            // space.
            nex.transform.localPosition = new Vector3(0f, -y, 0f);

            if (Skip == true)
            {
                // When skipping, the band appears at full size with no tween.
                nex.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                TweenScale.Begin(nex, Duration, new Vector3(1f, 1f, 1f));
            }
        }

        protected override void initParam(Actor act)
        {
            // The z coordinate is kept, and only x and y are set from the screen size.
            transform.localPosition = new Vector3(-(Width - 640) / 2, (Height - 960) / 2, transform.localPosition.z);
        }

        protected override void setColor(ScriptsParameter.Col col)
        {
            tex.color = sp.GetColor((ScriptsParameter.Col)col);
        }

        /// <summary>
        /// speedにて、時間を決める
        /// </summary>
        /// <param name="idx"></param>
        protected override void setSpeed(int idx)
        {
            if ((idx >= 0) && (idx < speed.Length)) twtTime = speed[idx];
        }

        #endregion
    }
}
