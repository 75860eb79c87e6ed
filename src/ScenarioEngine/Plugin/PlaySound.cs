using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Plays the sound "def" from Resources Sound/ on a single channel of its own, apart from
    /// SoundObject's numbered ones: "op" times (default 1; 0 loops until FinishSound), faded in
    /// with "f=2". While fast-forwarding only the latest looping sound is kept, and it starts when
    /// the skip ends.
    /// </summary>
    public class PlaySound : Plugin
    {
        private static Obnedor.SoundPlayAndDestroy player = null;

        private static Dictionary<string, string> skipOption = null;

        public PlaySound(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            skipOption = FadeIn.GetInt(option, "op", 1) == 0 ? option : null;
        }

        public override void OnSkipFinish()
        {
            if (skipOption == null)
            {
                return;
            }
            Do(skipOption, new Actor.SystemOption());
            skipOption = null;
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            AudioClip clip = ResourceManager.LoadSound(option["def"]);
            if (clip == null)
            {
                return;
            }

            // A player from an earlier scene compares equal to null once destroyed.
            if (player == null)
            {
                GameObject obj = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Sound/SoundPlayer", LayerManager.GetRootLayer().gameObject);
                player = obj.GetComponent<Obnedor.SoundPlayAndDestroy>();
            }
            player.InitParameter(clip, FadeIn.GetInt(option, "op", 1), FadeIn.GetInt(option, "f", 0));
        }

        /// <summary>
        /// Stops the channel: 0 at once, 1 at the end of the current pass, 2 with a fade out.
        /// </summary>
        public static void Finish(int op)
        {
            skipOption = null;
            if (player != null && player.isPlaying)
            {
                player.FinishSound(op);
            }
        }
    }

    /// <summary>
    /// Stops PlaySound's channel; "def" is 0, 1 or 2 as in PlaySound.Finish (default 0).
    /// </summary>
    public class FinishSound : Plugin
    {
        public FinishSound(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            PlaySound.Finish(systemOption.isSkipToSavePage ? 0 : FadeIn.GetInt(option, "def", 0));
        }
    }
}
