using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Switches the current text and name layers to the Setting.textSet entry named by "def":
    /// def, inner or synopsis.
    /// </summary>
    public class TextSet : Plugin
    {
        public TextSet(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Setting.TextSet textSet = Setting.textSet[option["def"]];
            LayerManager.SetCurrentTextLayer(textSet.textLayer);
            LayerManager.SetCurrentNameLayer(textSet.nameLayer);
        }
    }
}
