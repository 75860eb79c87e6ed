using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// A block of text given in one command: &lt;mt="…"&gt; shows all of it at once on the current
    /// text layer, wrapped to its width, and the closing &lt;/mt&gt; clears it. The backlog takes
    /// the block as one entry without a name when it starts.
    /// </summary>
    public class MultiText : Plugin
    {
        public MultiText(Actor actor) : base(actor)
        {
        }

        /// <summary>
        /// True for the opening command, which carries the text; the closing one has "/" in its
        /// name.
        /// </summary>
        public bool IsStart(Dictionary<string, string> option)
        {
            return !option[Parser.OPTION_SOURCE_COMMAND_KEY].Contains("/") && option.ContainsKey(Parser.OPTION_DEFAULT_KEY);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            TextLayer textLayer = LayerManager.GetCurrentTextLayer<TextLayer>();

            if (IsStart(option))
            {
                textLayer.AppendLeft(StateController.CreateCharacters(option[Parser.OPTION_DEFAULT_KEY], StateController.textColor));
            }
            else
            {
                textLayer.Clear();
            }
        }
    }
}
