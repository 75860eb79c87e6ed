/*
 * Closes the assigned window when clicked, and does nothing while no window is set.
 */
using UnityEngine;

namespace Obnedor {
    public class UIButtonWindowClose : MonoBehaviour {
        public UIWindow window;

        private void OnClick() {
            if (window != null) {
                window.Close();
            }
        }
    }
}
