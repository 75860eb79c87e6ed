using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    public class ParagraphNumber : Plugin
    {
        public ParagraphNumber(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            // "def" is required; like the chapter, the paragraph is written by the next save.
            AutosaveManager.SetParagraph(ObnedorTools.ToInt(option["def"]));
        }
    }
}
