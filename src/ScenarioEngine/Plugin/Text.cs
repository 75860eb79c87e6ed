using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Writes "def" to the current text layer in the current text colour, one glyph at a time at
    /// Setting.text.interval. The script waits until the last glyph is shown, because the layer
    /// drops an append made while another one is still running; a tap shows the rest at once.
    /// </summary>
    public class Text : Plugin
    {
        /// <summary>
        /// Option key for a background colour behind every glyph, "r,g,b[,a]" from 0 to 255.
        /// </summary>
        public const string BACKGROUND = "bg";

        public Text(Actor actor) : base(actor)
        {
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            List<Character> characters = StateController.CreateCharacters(option["def"], StateController.textColor);

            if (option.ContainsKey(BACKGROUND))
            {
                Color background = Utility.CreateColorFromCammaString(option[BACKGROUND]);
                foreach (Character character in characters)
                {
                    character.background = background;
                }
            }

            TextLayer textLayer = LayerManager.GetCurrentTextLayer<TextLayer>();
            ContinuousTextLayer continuousTextLayer = textLayer as ContinuousTextLayer;
            if (continuousTextLayer == null)
            {
                textLayer.AppendLeft(characters);
                return;
            }

            TouchController.Listen();
            actor.StopAnalyze();
            // With SKIP on, the whole text shows on the next frame.
            continuousTextLayer.isSkip = actor.isForceTextSkip;
            continuousTextLayer.AppendLeftContinuously(characters, Setting.text.interval, () => {
                actor.StartAnalyze();
            });
        }
    }
}
