using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// "def" = "x,y" on screen (y downward, as SetName's "p"): the text written next starts there.
    /// Without "def" the current text layer goes back to its own origin.
    /// </summary>
    public class TextPosition : Plugin
    {
        public TextPosition(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            TextLayer textLayer = LayerManager.GetCurrentTextLayer<TextLayer>();

            if (!option.ContainsKey("def"))
            {
                textLayer.ResetBase();
                return;
            }

            string[] axis = option["def"].Split(',');
            textLayer.SetAbsoluteBase(ObnedorTools.ToInt(axis[0]), -ObnedorTools.ToInt(axis[1]));
        }
    }
}
