/*
 * Opens and closes with no visible change. Each coroutine only waits one frame, so the window's
 * before and after events still fire one frame apart.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor {
    public class UIWindowAnimationNoAnimation : WindowAnimationBase {
        public override void Initialize() {
            // None
        }

        public override IEnumerator OpenAnimation() {
            yield return null;
        }

        public override IEnumerator CloseAnimation() {
            yield return null;
        }
    }
}
