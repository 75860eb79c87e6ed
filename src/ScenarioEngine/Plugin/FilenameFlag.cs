using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Marks a script file as read with the system flag "pass_" + name, where the name is "def" or
    /// else the current file without folder and extension (pass_cp1-101). The flowchart unlocks
    /// its points by these flags, and GameRootData.ClearFlowFlg removes them again.
    /// </summary>
    public class FilenameFlag : Plugin
    {
        public const string HEADER = "pass_";

        public FilenameFlag(Actor actor) : base(actor)
        {
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            string name = option.ContainsKey("def") ? option["def"] : ObnedorTools.getFilenameWithoutPathAndExt(AutosaveManager.script);
            // Saved with the next autosave.
            SaveData.system.flags[HEADER + name] = "1";
        }
    }
}
