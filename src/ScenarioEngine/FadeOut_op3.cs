/*
 * Fills the width with vertical strips cloned from a template texture, each growing horizontally
 * from zero to full scale at the same time. OnAwake records the template, setColor and setSpeed
 * tint it and pick the duration, and action clones it once per tex.width step across Width. It
 * then waits for the tweens unless skipping and destroys the template. Because the template is
 * destroyed at the end, action can build strips only once per instance.
 */
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// フェードアウト_《op3》
    /// </summary>
    public class FadeOut_op3 : FadeOutBase
    {
        #region SerializeField

        [SerializeField]
        private UITexture tex;           // ダミー用

        /// <summary>
        /// The template that every strip is cloned from; it is the same object as tex.
        /// </summary>
        private GameObject texSample;    // クローン用

        [SerializeField]
        private float[] speed;           // フェードの時間

        #endregion

        private float twtTime = 0.1f;    // 再生時間

        #region Initializer

        /// <summary>
        /// フェードアウト実行時に呼び出し
        /// </summary>
        protected override void OnAwake()
        {
            texSample = tex.gameObject;
        }

        protected override void action()
        {
            // Depth and colour are set on the template before cloning, so every copy inherits
            // them.
            tex.depth = depth;

            var xCount = 0;
            // Example: Width 640 and tex.width 100 give strips at x = 0, 100, ..., 600, seven in
            // all; tex.width must be positive for the loop to end.
            while (xCount < Width)
            {
                MakeCopy(xCount, twtTime);
                xCount += tex.width;
            }
            if (Skip == true)
            {
            }
            else
            {
                // All strips share twtTime, so one wait covers them.
                mActor.StartWaitLoop(twtTime);
            };

            // ダミーは削除
            UnityEngine.Object.Destroy(texSample);
        }

        private void MakeCopy(int x, float Duration)
        {
            // The clone is reparented under this object before its rotation, scale and position
            // are set, so those values are relative to this fade.
            var nex = UnityEngine.Object.Instantiate(texSample) as GameObject;

            nex.transform.parent = this.transform;
            nex.transform.localRotation = Quaternion.identity;

            // A zero x scale makes the strip start invisible before its tween.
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
            // z is kept, so only x and y are moved.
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
