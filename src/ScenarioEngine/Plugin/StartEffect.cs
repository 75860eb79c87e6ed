using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Starts an effect on the Effect layer. "def" picks the mode:
    /// 0 shakes the Setting.shakeLayerName layers by up to "s" pixels (default 10) for "c" ticks;
    /// 1 flashes a cover of colour "col" (a colour name, default white) at alpha "a" (default
    /// 0.5) "c" times, holding the script with the "w" flag.
    /// A count of 0 (the default) runs until FinishEffect. Effects are left out while
    /// fast-forwarding.
    /// </summary>
    public class StartEffect : Plugin
    {
        private const string MODE1_PREFAB = "Prefabs/Fade/Effect_mode1";

        public StartEffect(Actor actor) : base(actor)
        {
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Layer layer = LayerManager.GetLayerComponent<Layer>(Parser.LAYER_EFFECT);
            int count = FadeIn.GetInt(option, "c", 0);

            if (FadeIn.GetInt(option, "def", 0) == 0)
            {
                GameObject obj = new GameObject("Effect_mode0");
                layer.AddChild(obj);
                obj.AddComponent<Effect_mode0>().Initialize(actor, Setting.fps, count, FadeIn.GetInt(option, "s", 10), Setting.shakeLayerName);
                return;
            }

            ScriptsParameter sp = new ScriptsParameter();
            ScriptsParameter.Col col = option.ContainsKey("col") ? sp.getColFromName(option["col"]) : ScriptsParameter.Col.white;
            float alpha = option.ContainsKey("a") ? float.Parse(option["a"], System.Globalization.CultureInfo.InvariantCulture) : 0.5f;

            Effect_mode1 effect = ObnedorTools.CreateFromResourcePrefabInParent<Effect_mode1>(MODE1_PREFAB, layer.gameObject);
            effect.Initialize(actor, Setting.fps, layer, count, sp.GetColor(col), option.ContainsKey("w"), alpha);
        }
    }

    /// <summary>
    /// Ends every effect still running on the Effect layer and puts the shaken layers back.
    /// </summary>
    public class FinishEffect : Plugin
    {
        public FinishEffect(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Layer layer = LayerManager.GetLayerComponent<Layer>(Parser.LAYER_EFFECT);
            foreach (EffectBase effect in layer.GetComponentsInChildren<EffectBase>())
            {
                effect.Finish();
            }
        }
    }
}
