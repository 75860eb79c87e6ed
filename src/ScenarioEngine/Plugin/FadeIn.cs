using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Opens the screen with the transition "op" (the FadeIn_op* prefabs: 0 to 6, and 9 which
    /// does not hold the script): a cover of colour "c" (ScriptsParameter.Col, black by default)
    /// clears away at speed "s" (an index into the prefab's speeds). "m=1" puts it on the
    /// FadeInFirst layer. The cover left by an earlier FadeOut is removed, since the new one lies
    /// over the screen now. While fast-forwarding the transition ends at once.
    /// </summary>
    public class FadeIn : Plugin
    {
        private const string PREFAB = "Prefabs/Fade/FadeIn_op";

        public FadeIn(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            string layerName = GetInt(option, "m", 0) == 1 ? Parser.LAYER_FADEIN_FIRST : Parser.LAYER_FADEIN;
            Layer layer = LayerManager.GetLayerComponent<Layer>(layerName);

            FadeInBase fade = ObnedorTools.CreateFromResourcePrefabInParent<FadeInBase>(PREFAB + GetInt(option, "op", 0), layer.gameObject);
            LayerManager.GetLayerComponent<Layer>(Parser.LAYER_FADEOUT).RemoveAllChildren();

            // The transition starts once colour, speed and depth are all set, so depth goes last.
            fade.InitParam(actor, Setting.width, Setting.height, systemOption.isSkipToSavePage);
            fade.SetColor((ScriptsParameter.Col)GetInt(option, "c", (int)ScriptsParameter.Col.black));
            fade.SetSpeed(GetInt(option, "s", 0));
            fade.SetDepth(-(int)layer.z);
        }

        public static int GetInt(Dictionary<string, string> option, string key, int defaultValue)
        {
            return option.ContainsKey(key) ? ObnedorTools.ToInt(option[key]) : defaultValue;
        }
    }
}
