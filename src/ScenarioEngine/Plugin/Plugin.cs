using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Base of every script command. One instance per class name is made by PluginFactory and kept
    /// by the Actor, so a plugin may keep state across its commands.
    /// </summary>
    public abstract class Plugin
    {
        protected Actor actor;

        public Plugin(Actor actor)
        {
            this.actor = actor;
        }

        /// <summary>
        /// Runs instead of Do while fast-forwarding to the saved page. Does nothing unless
        /// overridden, so commands that only draw leave no trace of the skipped pages.
        /// </summary>
        public virtual void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
        }

        public abstract void Do(Dictionary<string, string> option, Actor.SystemOption systemOption);

        /// <summary>
        /// Called once the skip ends, for every plugin that was skipped, to draw the final state.
        /// </summary>
        public virtual void OnSkipFinish()
        {
        }
    }
}
