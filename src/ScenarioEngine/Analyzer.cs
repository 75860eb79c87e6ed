/*
 * Times the gaps between checkpoints. The constructor records a start time. Each Set logs the
 * seconds since the newest recorded time, under rootMemo and that checkpoint's index, then records
 * the current time. Back drops the newest time, but never the constructor's start time, so the
 * next Set measures from the one before.
 */
using System.Collections.Generic;

namespace ScenarioEngine
{
    public class Analyzer
    {
        private List<float> list = new List<float>();

        private string rootMemo = string.Empty;

        public Analyzer(string rootMemo)
        {
            this.rootMemo = rootMemo;
            list.Add(UnityEngine.Time.realtimeSinceStartup);
        }

        public Analyzer Set(string memo)
        {
            float now = UnityEngine.Time.realtimeSinceStartup;
            float previous = list[list.Count - 1];
            string time = (now - previous).ToString();
            int index = time.IndexOf(".");
            // Cuts the text to three decimals, so "0.123456" becomes "0.123"; text without a dot,
            // or with three or fewer digits after it, stays as it is.
            if(index != -1 && time.Length >= index + 4)
            {
                time = time.Substring(0, index + 4);
            }
            Debugger.Log(time + "s: " + rootMemo + "[" + (list.Count - 1) + "] => " + memo);

            list.Add(now);
            return this;
        }

        public Analyzer Back()
        {
            if (list.Count > 1)
            {
                list.RemoveAt(list.Count - 1);
            }
            
            return this;
        }
    }
}
