/*
 * Closes a window on click, then waits for the window's close-finish event before starting the
 * configured scene change through SceneLoader.
 */
using UnityEngine;

namespace Obnedor {
    public class UIButtonWindowClosedToNextScene : MonoBehaviour {
        [SerializeField]
        private UIWindow target;

        [SceneName]
        public string nextScene;

        private void OnClick() {
            if (target != null) {
                target.onCloseFinish += OnWindowClose;
                target.Close();
            }
        }

        private void OnWindowClose(GameObject go) {
            // Unhooks first so this handler runs once per click.
            target.onCloseFinish -= OnWindowClose;
            SceneLoader.Create(nextScene, SceneLoader.LoadType.Change);
        }
    }
}
