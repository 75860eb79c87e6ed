/*
 * Fades a texture in from fully transparent to opaque over a duration chosen by index, or shows it
 * at once when skipping. OnAwake hides it, initParam positions it, setColor and setSpeed set the
 * tint and time, and action starts the fade.
 */
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// フェードアウト_《op0》
    /// </summary>
    public class FadeOut_op0 : FadeOutBase
    {
        #region SerializeField

        [SerializeField]
        private UITexture tex;           // 画像

        [SerializeField]
        private float[] speed;           // フェードの時間

        #endregion

        private UITweener tw;

        /// <summary>
        /// Stays 0.1 seconds until setSpeed picks an entry from speed.
        /// </summary>
        private float twtTime = 0.1f;    // 再生時間

        protected override void OnAwake()
        {
            var col = tex.color;
            // Only alpha is zeroed, so the texture keeps its tint but stays invisible until action
            // runs.
            tex.color = new Color(col.r, col.g, col.b, 0f);
        }

        protected override void action()
        {
            tex.depth = depth;

            if (Skip == true)
            {
                tex.alpha = 1f;
            }
            else if (twtTime <= 0)
            {
                // A zero or negative duration from the speed table shows the texture at once
                // instead of tweening.
                tex.alpha = 1f;
            }
            else
            {
                TweenAlpha.Begin(gameObject, twtTime, 1f);
                // The actor is given the same twtTime as the tween, so its wait covers the whole
                // fade.
                mActor.StartWaitLoop(twtTime);
            }
        }

        protected override void initParam(Actor act)
        {
            // Example: Width 1280 and Height 1136 give x = -(1280 - 640) / 2 = -320 and y = (1136
            // - 960) / 2 = 88.
            transform.localPosition = new Vector3(-(Width - 640) / 2, (Height - 960) / 2, 0f);
        }

        protected override void setColor(ScriptsParameter.Col col)
        {
            var c = sp.GetColor((ScriptsParameter.Col)col);
            // Alpha stays 0 here, so changing colour before action does not reveal the texture.
            tex.color = new Color(c.r, c.g, c.b, 0f);
        }

        protected override void setSpeed(int idx)
        {
            // An out-of-range index leaves twtTime unchanged; with speed {0.2, 0.5}, idx 1 gives
            // 0.5 and idx 2 keeps the previous value.
            if ((idx >= 0) && (idx < speed.Length)) twtTime = speed[idx];
        }
    }
}
