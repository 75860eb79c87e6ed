using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Saves the current position without moving on a page, unlike AutoSave. "def" replaces the
    /// title shown for the save; without it the current title stays.
    /// </summary>
    public class Save : Plugin
    {
        public Save(Actor actor) : base(actor)
        {
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            string title = option.ContainsKey("def") ? option["def"] : AutosaveManager.title;
            AutosaveManager.Set(AutosaveManager.chapter, AutosaveManager.paragraph, AutosaveManager.script, AutosaveManager.page, title);
        }
    }
}
