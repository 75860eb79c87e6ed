using UnityEngine;
using System.Collections;

namespace Obnedor {
    /// <summary>
    /// UIWindow の開閉アニメーション. Initialize sets the closed pose; the coroutines end when
    /// the animation has finished.
    /// </summary>
    public abstract class WindowAnimationBase : MonoBehaviour {
        public abstract void Initialize();

        public abstract IEnumerator OpenAnimation();

        public abstract IEnumerator CloseAnimation();
    }
}
