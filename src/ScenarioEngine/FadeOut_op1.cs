/*
 * Wipes a solid colour in horizontally by growing this object's x scale from 0 to 1 over a
 * duration picked from the speed table. initParam positions and collapses the object, setColor
 * sets an opaque tint, setSpeed picks the time, and action either snaps to full scale on skip or
 * tweens and makes the actor wait.
 */
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// フェードアウト_《op1》
    /// </summary>
    public class FadeOut_op1 : FadeOutBase
    {
        #region SerializeField

        [SerializeField]
        private UITexture tex;            // フェードアウト用の色

        [SerializeField]
        private float[] speed;            // フェードの時間

        #endregion

        private UITweener tw;

        private float twtTime = 0.1f;      // 再生時間

        #region Initializer

        protected override void OnAwake()
        {
        }

        protected override void action()
        {
            tex.depth = depth;

            // Skipping sets the final scale directly, so no wait is requested.
            if (Skip == true)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                TweenScale.Begin(gameObject, twtTime, new Vector3(1f, 1f, 1f));
                mActor.StartWaitLoop(twtTime);
            }
        }

        protected override void initParam(Actor act)
        {
            transform.localPosition = new Vector3(-(Width - 640) / 2, (Height - 960) / 2, 0f);
            // An x scale of 0 hides the colour until action runs; only the horizontal axis is
            // tweened afterwards.
            transform.localScale = new Vector3(0f, 1f, 1f);
        }

        protected override void setColor(ScriptsParameter.Col col)
        {
            var c = sp.GetColor((ScriptsParameter.Col)col);
            // Alpha is forced to 1 because this fade reveals by scale, not by transparency.
            tex.color = new Color(c.r, c.g, c.b, 1f);
        }

        protected override void setSpeed(int idx)
        {
            // An index outside speed keeps the current twtTime, initially 0.1 seconds.
            if ((idx >= 0) && (idx < speed.Length)) twtTime = speed[idx];
        }

        #endregion
    }
}
