using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Clears the current text layer. The name stays until the script sets another one, and the
    /// backlog has already taken the page, because History runs before the plugin.
    /// </summary>
    public class PageClear : Plugin
    {
        public PageClear(Actor actor) : base(actor)
        {
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            LayerManager.GetCurrentTextLayer<TextLayer>().Clear();
        }
    }
}
