using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// &lt;j001=5&gt; sets a flag, &lt;j001+1&gt; and &lt;j001-1&gt; add to it and take from it
    /// (op=equal|plus|minus v=…). Slot and global flags as in FlagChecker. While fast-forwarding the
    /// save data hands out a copy of the flags, so a skipped change is not applied twice.
    /// </summary>
    public class FlagController : Plugin
    {
        public FlagController(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            int value = FlagChecker.GetValue(option);
            int operand = ObnedorTools.ToInt(option["v"]);

            switch (option["op"])
            {
                case "plus":
                    value += operand;
                    break;
                case "minus":
                    value -= operand;
                    break;
                default:
                    value = operand;
                    break;
            }

            FlagChecker.GetFlags(option)[option["def"]] = value.ToString();
        }
    }
}
