/*
 * On click, sets an NGUI sprite's image to the given sprite name and can resize it to
 * pixel-perfect size. A missing sprite or empty name makes the click do nothing.
 */
using UnityEngine;

namespace Obnedor {
    [AddComponentMenu("NGUIExtends/Sprite Change Button")]
    public class UISpriteChangeButton : MonoBehaviour {
        public UISprite sprite;

        public bool makePixelPerfect;

        public string spriteName = string.Empty;

        private void OnClick() {
            if (sprite != null && !string.IsNullOrEmpty(spriteName)) {
                sprite.spriteName = spriteName;

                if (makePixelPerfect) {
                    sprite.MakePixelPerfect();
                }
            }
        }
    }
}
