using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Goes on with the script file named by "def", e.g. cp1/cp1-102.txt. Also runs during
    /// fast-forward, since the skipped tokens may lead into another file.
    /// </summary>
    public class NextScript : Plugin
    {
        public NextScript(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            actor.NextScript(option["def"]);
        }
    }
}
