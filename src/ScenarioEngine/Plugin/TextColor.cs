using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Sets the colour of the text written next, or of the name with the "name" flag. "def" is a
    /// key of Setting.color (def), a colour name (white, black, red, blue, yellow) or "r,g,b[,a]"
    /// from 0 to 255.
    /// </summary>
    public class TextColor : Plugin
    {
        public TextColor(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Color color = GetColor(option["def"]);

            if (option.ContainsKey("name"))
            {
                StateController.nameColor = color;
            }
            else
            {
                StateController.textColor = color;
            }
        }

        private static Color GetColor(string name)
        {
            if (Setting.color.ContainsKey(name))
            {
                return Setting.color[name];
            }

            ScriptsParameter sp = new ScriptsParameter();
            ScriptsParameter.Col col = sp.getColFromName(name);
            if (col != ScriptsParameter.Col.non)
            {
                return sp.GetColor(col);
            }

            return Utility.CreateColorFromCammaString(name);
        }
    }
}
