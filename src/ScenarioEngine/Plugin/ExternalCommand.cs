using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Hands "def" to the ExternalCommandListener on the engine object, which passes it on to the
    /// game. Also runs during fast-forward; the receiver decides what a skipped command still does.
    /// </summary>
    public class ExternalCommand : Plugin
    {
        public ExternalCommand(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            ExternalCommandListener listener = actor.scenarioeEngine.GetComponent<ExternalCommandListener>();
            if (listener == null)
            {
                return;
            }
            listener.OnExternalCommand(option["def"]);
        }
    }
}
