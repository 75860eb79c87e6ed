/*
 * Moves the autosave on to the next page in both normal and skip mode. The page text is the
 * token's "def" option or, without one, the upcoming text up to the next PageClear. This token has
 * already been removed from the list by then, so the text comes from the tokens after it.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    public class AutoSave : Plugin
    {
        public AutoSave(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            string sentence = string.Empty;

            if (option.ContainsKey("def"))
            {
                sentence = option["def"];
            }
            else
            {
                sentence = actor.GetNextPageString();
            }

            AutosaveManager.ToNextPage(sentence);
        }
    }
}
