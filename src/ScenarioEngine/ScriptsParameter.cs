/*
 * Maps the Col values to fixed colours and turns colour names back into Col values for the fade
 * effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// 使用時
    /// 1    使用開始（初期化）
    /// </summary>
    public class ScriptsParameter
    {
        public enum Col
        {
            non = -1,
            white,
            black,
            red,
            blue,
            yellow,
        };

        /// <summary>
        /// Indexed by the Col value, so the entries must stay in the enum's order, from white
        /// through yellow.
        /// </summary>
        private List<Color> ColTable;

        public ScriptsParameter()
        {
            ColTable = new List<Color>();
            ColTable.Add(new Color(1, 1, 1, 1));
            ColTable.Add(new Color(0, 0, 0, 1));
            ColTable.Add(new Color(1, 0, 0, 1));
            ColTable.Add(new Color(0, 0, 1, 1));
            ColTable.Add(new Color(1, 1, 0, 1));
            ColArr = Enum.GetValues(typeof(Col));
        }

        public Color GetColor(Col col)
        {
            // non yields fully transparent black; any other value outside 0 to 4 makes the list
            // index throw.
            if (col == Col.non)
            {
                return (new Color(0, 0, 0, 0));
            }
            Color tmp = new Color();
            tmp = ColTable[(int)col];
            return new Color(tmp.r, tmp.g, tmp.b, tmp.a);
        }

        private Array ColArr;
        public Col getColFromName(string col)
        {
            foreach (Col c in ColArr)
            {
                // The comparison is exact and case sensitive: "red" gives Col.red, while "Red" or
                // an unknown name gives Col.non.
                if (col.CompareTo(c.ToString()) == 0)
                {
                    return c;
                }
            }
            return Col.non;
        }
    }
}
