using System.Collections.Generic;

namespace ScenarioEngine
{
    /// <summary>
    /// Remembers, while fast-forwarding, the newest image set on each layer and whether that layer
    /// is shown, so the image plugins draw only the final state once the skip ends. Like
    /// StateController, the record is dropped when LayerManager gets a new root layer.
    /// </summary>
    public static class SkipHelper
    {
        private static Dictionary<string, string> newestTextures = new Dictionary<string, string>();

        private static Dictionary<string, bool> activeTextures = new Dictionary<string, bool>();

        private static Layer owner = null;

        /// <summary>
        /// A newly set image is shown, so the layer becomes active as well.
        /// </summary>
        public static void SetNewestTexture(string layer, string name)
        {
            Check();
            newestTextures[layer] = name;
            activeTextures[layer] = true;
        }

        /// <summary>
        /// An empty string, never null, when nothing was set on the layer.
        /// </summary>
        public static string NewestTexture(string layer)
        {
            Check();
            string name;
            return newestTextures.TryGetValue(layer, out name) ? name : string.Empty;
        }

        public static void ActivateTexture(string layer)
        {
            Check();
            activeTextures[layer] = true;
        }

        public static void DeactivateTexture(string layer)
        {
            Check();
            activeTextures[layer] = false;
        }

        public static bool IsActiveTexture(string layer)
        {
            Check();
            bool active;
            return activeTextures.TryGetValue(layer, out active) && active;
        }

        private static void Check()
        {
            Layer root = LayerManager.GetRootLayer();
            if (owner != root)
            {
                owner = root;
                newestTextures.Clear();
                activeTextures.Clear();
            }
        }
    }
}
