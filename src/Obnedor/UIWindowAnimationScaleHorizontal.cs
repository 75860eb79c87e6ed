using UnityEngine;
using System.Collections;

namespace Obnedor {
    /// <summary>
    /// 横方向だけの拡大縮小で開閉する（0.25 秒）
    /// </summary>
    public class UIWindowAnimationScaleHorizontal : WindowAnimationBase {
        private const float animationTime = 0.25f;
        protected virtual Vector3 StartScale { get { return new Vector3(0.01f, 1.0f, 1.0f); } }

        private const UITweener.Method tweenMethod = UITweener.Method.EaseInOut;

        public override void Initialize() {
            this.transform.localScale = StartScale;
        }

        public override IEnumerator OpenAnimation() {
            this.transform.localScale = StartScale;
            yield return StartCoroutine(Tween(Vector3.one));
        }

        public override IEnumerator CloseAnimation() {
            yield return StartCoroutine(Tween(StartScale));
        }

        private IEnumerator Tween(Vector3 to) {
            var tweening = true;

            var ts = TweenScale.Begin(this.gameObject, animationTime, to);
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
