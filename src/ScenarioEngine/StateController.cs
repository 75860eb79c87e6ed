using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine
{
    /// <summary>
    /// Drawing state shared by the plugins: the text and name colours and the image name shown on
    /// each layer. The image names belong to the layers LayerManager holds now, so they are dropped
    /// when it gets a new root layer.
    /// </summary>
    public static class StateController
    {
        private static Dictionary<string, string> textureNames = new Dictionary<string, string>();

        private static Layer owner = null;

        public static Color nameColor { get; set; }

        public static Color textColor { get; set; }

        public static void SetTextureName(string layer, string name)
        {
            TextureNames[layer] = name;
        }

        public static bool EqualTextureName(string layer, string name)
        {
            string current;
            return TextureNames.TryGetValue(layer, out current) && current.Equals(name);
        }

        /// <summary>
        /// The names on screen now; the texture pool keeps these and releases the rest.
        /// </summary>
        public static string[] GetTextureNames()
        {
            return new List<string>(TextureNames.Values).ToArray();
        }

        /// <summary>
        /// One pooled glyph per character, sized by the current text setting.
        /// </summary>
        public static List<Character> CreateCharacters(string text, Color color)
        {
            List<Character> characters = new List<Character>();
            Setting.Text setting = Setting.text;

            foreach (char c in text)
            {
                characters.Add(Character.Create(c.ToString(), setting.size, setting.cellWidth, setting.cellHeight, false, color));
            }

            return characters;
        }

        private static Dictionary<string, string> TextureNames
        {
            get
            {
                Layer root = LayerManager.GetRootLayer();
                if (owner != root)
                {
                    owner = root;
                    textureNames.Clear();
                }
                return textureNames;
            }
        }
    }
}
