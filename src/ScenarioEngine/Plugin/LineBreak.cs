using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// The parser adds one after every script line that ends in text. An empty line is not
    /// repeated, so several breaks in a row leave no blank lines.
    /// </summary>
    public class LineBreak : Plugin
    {
        public LineBreak(Actor actor) : base(actor)
        {
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            LayerManager.GetCurrentTextLayer<TextLayer>().NextLine();
        }
    }
}
