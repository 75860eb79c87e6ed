/*
 * Runs a window's lifetime. On Awake it picks or attaches an animation component for the
 * configured type and sets it to its starting pose. On Start it plays the open animation. Close
 * plays the close animation and then destroys the window's GameObject. Listeners can hook four
 * events, fired before and after each animation. Close also ignores repeat calls and disables
 * child colliders so the window takes no more clicks while it closes.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Obnedor {
    public class UIWindow : MonoBehaviour {
        public enum AnimationType {
            Scale,
            ScaleHorizontal,
            ScaleVertical,
            NoAnimation,
            CustomAnimation,
        }

        private const AnimationType DefaultAnimationType = AnimationType.Scale;

        public event Action<GameObject> onPrepareOpen;
        public event Action<GameObject> onOpenFinish;

        public event Action<GameObject> onPrepareClose;
        public event Action<GameObject> onCloseFinish;

        /// <summary>
        /// Performs the open and close animation. CreateWindowAnimation must set it before either
        /// coroutine runs.
        /// </summary>
        private WindowAnimationBase windowAnimation;

        [SerializeField]
        private AnimationType animationType = AnimationType.Scale;

        /// <summary>
        /// Set by the first Close and never cleared, because closing always ends by destroying the
        /// window.
        /// </summary>
        private bool isClosing = false;

        /// <summary>
        /// CustomAnimation uses a WindowAnimationBase already on the object. If none is found, it
        /// switches to Scale and calls itself once more, which adds a scale component.
        /// </summary>
        private void CreateWindowAnimation() {
            switch (animationType) {
            case AnimationType.Scale:
                windowAnimation = this.gameObject.AddComponent<UIWindowAnimationScale>();
                break;
            case AnimationType.ScaleHorizontal:
                windowAnimation = this.gameObject.AddComponent<UIWindowAnimationScaleHorizontal>();
                break;
            case AnimationType.ScaleVertical:
                windowAnimation = this.gameObject.AddComponent<UIWindowAnimationScaleVertical>();
                break;
            case AnimationType.NoAnimation:
                windowAnimation = this.gameObject.AddComponent<UIWindowAnimationNoAnimation>();
                break;
            case AnimationType.CustomAnimation:
                windowAnimation = this.gameObject.GetComponent<WindowAnimationBase>();

                if (windowAnimation == null) {
                    animationType = AnimationType.Scale;
                    CreateWindowAnimation();
                }
                break;
            }
        }

        private void Awake() {
            CreateWindowAnimation();
            windowAnimation.Initialize();
        }

        protected virtual void Start() {
            StartCoroutine(StartOpenWindow());
        }

        private IEnumerator StartOpenWindow() {
            if (onPrepareOpen != null)
            {
                onPrepareOpen(gameObject);
            }

            yield return StartCoroutine(windowAnimation.OpenAnimation());

            if (onOpenFinish != null)
            {
                onOpenFinish(gameObject);
            }
        }

        private IEnumerator StartCloseWindow() {
            if (onPrepareClose != null)
            {
                onPrepareClose(gameObject);
            }

            // Waits one frame between the prepare-close event and the start of the close
            // animation.
            yield return null;

            yield return StartCoroutine(windowAnimation.CloseAnimation());

            if (onCloseFinish != null)
            {
                onCloseFinish(gameObject);
            }

            // Destroying the GameObject makes Unity call OnDestroy, which drops every event
            // subscriber.
            UnityEngine.Object.Destroy(this.gameObject);
        }

        private void OnDestroy() {
            onPrepareOpen = null;
            onOpenFinish = null;
            onPrepareClose = null;
            onCloseFinish = null;
        }

        public void Close() {
            if (!isClosing) {
                isClosing = true;
                DisableColliders();
                StartCoroutine(StartCloseWindow());
            } else {
                Debug.LogWarning("UIWindow Double Close Call");
            }
        }

        /// <summary>
        /// Attaches the component for aType and closes with it. Initialize is not called on it, so
        /// the close animation starts from the window's current scale.
        /// </summary>
        public void Close(AnimationType aType) {
            animationType = aType;
            CreateWindowAnimation();
            Close();
        }

        public void DisableColliders() {
            // This includes colliders on the window's own GameObject. By default it skips inactive
            // children.
            Collider[] cols = this.GetComponentsInChildren<Collider>();

            if (cols != null && cols.Length > 0)
            {
                for (int i = 0; i < cols.Length; i++)
                {
                    cols[i].enabled = false;
                }
            }
        }
    }
}
