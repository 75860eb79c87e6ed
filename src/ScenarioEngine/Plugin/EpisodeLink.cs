/*
 * A Text plugin that forces the BACKGROUND option to BACK_COLOR before normal text handling, in
 * both skip and normal mode. It changes the token's own option dictionary, so later post listeners
 * see the forced value too. The static helpers mark an episode as opened in the system save flags
 * and check for that mark, using the key "episode_" plus the number, so "12" becomes "episode_12".
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    public class EpisodeLink : Text
    {
        public EpisodeLink(Actor actor) : base(actor)
        {
        }

        public const string BACK_COLOR = "255,255,0,200";
        public const string TEXT_COLOR = "0,100,255";

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            option[BACKGROUND] = BACK_COLOR;
            base.Skip(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            option[BACKGROUND] = BACK_COLOR;
            base.Do(option, systemOption);
        }

        public static bool IsOpen( Dictionary<string, string> option )
        {
            return IsOpen( option [ "id" ] );
        }

        public static bool IsOpen( string episodeNumber )
        {
            string flagName = GetFlagName( episodeNumber );
            // Only the key's presence counts; the stored value is not read.
            return SaveData.system.flags.ContainsKey( flagName );
        }

        public static void SetFlag( string episodeNumber )
        {
            string flagName = GetFlagName( episodeNumber );
            // Saved at once so the flag persists without waiting for another save.
            SaveData.system.flags[ flagName ] = "1";
            SaveData.Save();
        }

        private static string GetFlagName( string episodeNumber )
        {
            return "episode_" + episodeNumber;
        }
    }
}
