using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Closes the screen with the transition "op" (the FadeOut_op* prefabs, 0 to 6) in colour "c"
    /// at speed "s", as FadeIn. The cover stays on the FadeOut layer until the next FadeIn; there
    /// is one cover at a time. While fast-forwarding it closes at once.
    /// </summary>
    public class FadeOut : Plugin
    {
        private const string PREFAB = "Prefabs/Fade/FadeOut_op";

        public FadeOut(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Layer layer = LayerManager.GetLayerComponent<Layer>(Parser.LAYER_FADEOUT);
            layer.RemoveAllChildren();

            FadeOutBase fade = ObnedorTools.CreateFromResourcePrefabInParent<FadeOutBase>(PREFAB + FadeIn.GetInt(option, "op", 0), layer.gameObject);
            fade.InitParam(actor, Setting.width, Setting.height, systemOption.isSkipToSavePage);
            fade.SetColor((ScriptsParameter.Col)FadeIn.GetInt(option, "c", (int)ScriptsParameter.Col.black));
            fade.SetSpeed(FadeIn.GetInt(option, "s", 0));
            fade.SetDepth(-(int)layer.z);
        }
    }
}
