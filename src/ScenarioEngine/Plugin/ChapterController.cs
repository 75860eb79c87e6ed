using UnityEngine;
using System;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Shows a popup before a chapter that has not been marked in the system flags yet, and pauses
    /// the script until that popup's restart callback runs. The flag key is HEADER plus the "def"
    /// option, and the popup's flag callback stores it and saves. A chapter already in the flags
    /// passes through without a pause. A token without "def" uses HEADER alone, which is never
    /// stored, so it shows the popup every time.
    /// </summary>
    public class ChapterController : Plugin
    {
        public const string HEADER = "_se_cp_";
        private const string VALUE = "1";

        public ChapterController(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            // With local Windows data nothing happens during skip; every other location shows the
            // popup just as Do does.
            if ( Setting.location == Setting.DataLocation.WindowsLocal )
            {
                return;
            }
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            string flagName;

            if ( option.ContainsKey( "def" ) )
            {
                flagName = HEADER + option[ "def" ];
            }
            else
            {
                flagName = HEADER;
            }

            Dictionary<string, string> flags = SaveData.system.flags;

            if (flags.ContainsKey(flagName))
            {
                return;
            }

            // Balanced by act2, which the popup calls to resume the script.
            actor.StopAnalyze();

            Action act = delegate()
            {
                if ( ! flagName.Equals( ChapterController.HEADER ) )
                {
                    flags [ flagName ] = VALUE;
                    SaveData.Save();
                }
            };

            Action act2 = delegate() { actor.StartAnalyze(); };

            // ポップアップの表示
            GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent( "Prefabs/Popup/UseWing", LayerManager.GetRootLayer().gameObject );
            Obnedor.UseWingOperation wingOperation = obj.GetComponent<Obnedor.UseWingOperation>();
            wingOperation.SetRestartCallBack( act2 );
            wingOperation.SetFlagCallback( act );
        }
    }
}
