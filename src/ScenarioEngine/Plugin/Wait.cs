using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Holds the script for "def" milliseconds. Nothing waits while fast-forwarding.
    /// </summary>
    public class Wait : Plugin
    {
        public Wait(Actor actor) : base(actor)
        {
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            actor.StartWaitLoop(ObnedorTools.ToInt(option["def"]) / 1000.0f);
        }
    }
}
