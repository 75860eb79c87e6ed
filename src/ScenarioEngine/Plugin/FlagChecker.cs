using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// &lt;i001=5&gt;, &lt;i001&gt;3&gt;, &lt;i001&lt;2&gt; (the parser makes def=001 op=equal|gt|lt v=…):
    /// when the flag holds, the script goes on; otherwise it jumps past the matching FlagElse, or
    /// to the matching FlagEnd. Three-digit flags belong to the autosave slot, four-digit ones
    /// ("global") to the system data. A flag never set counts as 0.
    /// </summary>
    public class FlagChecker : Plugin
    {
        public FlagChecker(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            int value = GetValue(option);
            int target = ObnedorTools.ToInt(option["v"]);
            bool result;

            switch (option["op"])
            {
                case "gt":
                    result = value > target;
                    break;
                case "lt":
                    result = value < target;
                    break;
                default:
                    result = value == target;
                    break;
            }

            if (!result)
            {
                SkipBlock(actor, true);
            }
        }

        public static Dictionary<string, string> GetFlags(Dictionary<string, string> option)
        {
            return option.ContainsKey("global") ? SaveData.system.flags : SaveData.autosave.flags;
        }

        public static int GetValue(Dictionary<string, string> option)
        {
            Dictionary<string, string> flags = GetFlags(option);
            string name = option["def"];
            return flags.ContainsKey(name) ? ObnedorTools.ToInt(flags[name]) : 0;
        }

        /// <summary>
        /// Drops tokens up to and including the FlagEnd of this level, or, when stopAtElse is set,
        /// the FlagElse of this level. Nested checks are passed over whole. An End is put back,
        /// so the script still stops there.
        /// </summary>
        public static void SkipBlock(Actor actor, bool stopAtElse)
        {
            int depth = 0;

            while (true)
            {
                Parser.Token token = actor.NextToken();

                if (token.type == Parser.TokenType.End)
                {
                    actor.InsertTokensNext(new List<Parser.Token>() { token });
                    return;
                }

                if (token.className == PluginFactory.FLAG_CHECKER)
                {
                    depth++;
                }
                else if (token.className == PluginFactory.FLAG_END)
                {
                    if (depth == 0)
                    {
                        return;
                    }
                    depth--;
                }
                else if (token.className == PluginFactory.FLAG_ELSE && depth == 0 && stopAtElse)
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Reached only after the checked branch ran, so the else branch is passed over.
    /// </summary>
    public class FlagElse : Plugin
    {
        public FlagElse(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            FlagChecker.SkipBlock(actor, false);
        }
    }

    /// <summary>
    /// Only marks the end of a check for FlagChecker and FlagElse; reaching it does nothing.
    /// </summary>
    public class FlagEnd : Plugin
    {
        public FlagEnd(Actor actor) : base(actor)
        {
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
        }
    }
}
