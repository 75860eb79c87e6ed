/*
 * Reads the token's "def" option as an integer and stores it as the autosave chapter, the same way
 * in skip and normal mode; a "def" option is required.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    public class ChapterNumber : Plugin
    {
        public ChapterNumber(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            int value = ObnedorTools.ToInt( option [ "def" ] );
            AutosaveManager.SetChapter( value );
        }
    }
}
