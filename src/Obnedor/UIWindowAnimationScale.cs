/*
 * Animates a window with NGUI's TweenScale. Opening grows it from nearly zero to full size and
 * closing shrinks it back, each over 0.25 seconds with ease-in-out. Each coroutine checks a local
 * flag every frame until the tween's finish callback clears it, then removes the tween component.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Obnedor {
    public class UIWindowAnimationScale : WindowAnimationBase {
        private const float animationTime = 0.25f;
        /// <summary>
        /// Z stays at 1 so only X and Y shrink.
        /// </summary>
        private static Vector3 StartScale = new Vector3(0.01f, 0.01f, 1.0f);

        private const UITweener.Method tweenMethod = UITweener.Method.EaseInOut;

        public override void Initialize() {
            this.transform.localScale = StartScale;
        }

        public override IEnumerator OpenAnimation() {
            var tweening = true;

            // Resets to the small scale so opening always grows from the same size, even if the
            // scale changed after Initialize.
            this.transform.localScale = StartScale;

            var ts = TweenScale.Begin(this.gameObject, animationTime, Vector3.one);
            ts.method = tweenMethod;

            EventDelegate.Add(ts.onFinished, LambdaCallback.Create(this.gameObject, () => {
                tweening = false;
            }, true).Exec, true);

            while (tweening) {
                yield return null;
            }

            UnityEngine.Object.Destroy(ts);
        }

        public override IEnumerator CloseAnimation() {
            var tweening = true;

            var ts = TweenScale.Begin(this.gameObject, animationTime, StartScale);
            ts.method = tweenMethod;

            EventDelegate.Add(ts.onFinished, LambdaCallback.Create(this.gameObject, () => {
                tweening = false;
            }, true).Exec, true);

            while (tweening) {
                yield return null;
            }

            UnityEngine.Object.Destroy(ts);
        }
    }
}
