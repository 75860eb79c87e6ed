using UnityEngine;

namespace ScenarioEngine
{
    public class ActorUtility
    {
        /// <summary>
        /// Sizes the widget to its texture times Setting.imageScale, so the large images used on
        /// screens wider than full HD come back to the 640-wide layout. Without a texture nothing
        /// changes.
        /// </summary>
        public static void ScaleTexture(UITexture uiTexture)
        {
            Texture texture = uiTexture.mainTexture;
            if (texture == null)
            {
                return;
            }

            uiTexture.width = (int)(texture.width * Setting.imageScale.x);
            uiTexture.height = (int)(texture.height * Setting.imageScale.y);
        }
    }
}
