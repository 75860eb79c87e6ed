/*
 * Closes a window on click and, once its close animation finishes, sends a named message to
 * another object. The handler removes itself from the event as soon as it runs.
 */
using UnityEngine;

namespace Obnedor {
    public class UIButtonWindowClosedToMessage : MonoBehaviour {
        [SerializeField]
        private UIWindow targetWindow;

        [SerializeField]
        private GameObject targetObject;

        [SerializeField]
        private string message;

        private void OnClick() {
            if (targetWindow != null) {
                targetWindow.onCloseFinish += OnWindowClose;
                targetWindow.Close();
            }
        }

        private void OnWindowClose(GameObject go) {
            targetWindow.onCloseFinish -= OnWindowClose;

            if (!string.IsNullOrEmpty(message)) {
                // DontRequireReceiver means no error is raised if nothing on the target handles
                // this message.
                targetObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
