using System.Collections.Generic;
using UnityEngine;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Takes the images off the texture layers named in "def" ("BackGround,Chara" when absent).
    /// Unlike SetImage's erase, which only hides an image, the layer is emptied and forgets its
    /// image name, so setting the same file again loads and shows it anew.
    /// </summary>
    public class EraseImage : Plugin
    {
        private const string DEFAULT_LAYERS = "BackGround,Chara";

        public EraseImage(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            // The layers start empty, so recording the erase is enough: an earlier image of the
            // skip is no longer the newest one and is not drawn.
            foreach (string layerName in GetLayerNames(option))
            {
                SkipHelper.SetNewestTexture(layerName, string.Empty);
            }
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            foreach (string layerName in GetLayerNames(option))
            {
                GameObject layer = LayerManager.GetLayer(layerName);
                if (layer == null)
                {
                    continue;
                }

                UITexture uiTexture = layer.transform.GetChild(0).GetComponent<UITexture>();
                uiTexture.mainTexture = null;
                uiTexture.alpha = 0;
                StateController.SetTextureName(layerName, string.Empty);
            }
        }

        private static string[] GetLayerNames(Dictionary<string, string> option)
        {
            return (option.ContainsKey("def") ? option["def"] : DEFAULT_LAYERS).Split(',');
        }
    }
}
