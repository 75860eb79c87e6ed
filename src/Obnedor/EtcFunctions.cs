/*
 * Static helpers for the UI: two coroutines that slide a GameObject in and out with NGUI position
 * tweens, a shortener for save-data caption text, and four JSON wrappers around MiniJSON. Each
 * JSON wrapper runs the conversion, converts the result straight back the other way, and loops up
 * to five times while either step throws. On five failures the serializers return an empty string
 * and the deserializers return null, after logging to DeviceConsole.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obnedor
{
    public static class EtcFunctions
    {
        /// <summary>
        /// Overshoots to x -20 over 0.3 seconds with ease-out, then settles at the origin over 0.1
        /// seconds; the coroutine ends when the second tween does.
        /// </summary>
        public static IEnumerator ObjectIn(GameObject Root)
        {
            TweenPosition TP1 = TweenPosition.Begin(Root, 0.3f, new Vector3(-20, 0, 0));
            TP1.method = UITweener.Method.EaseOut;
            yield return new WaitForSeconds(0.3f);

            TweenPosition TP2 = TweenPosition.Begin(Root, 0.1f, new Vector3(0, 0, 0));
            TP2.method = UITweener.Method.EaseIn;
            yield return new WaitForSeconds(0.1f);

        }
        /// <summary>
        /// Nudges to x -20 for 0.1 seconds, then starts a 0.3 second slide to x 720 and returns
        /// without waiting for it, so a caller that yields on this resumes while the object is
        /// still moving.
        /// </summary>
        public static IEnumerator ObjectOut(GameObject Root)
        {
            TweenPosition TP2 = TweenPosition.Begin(Root, 0.1f, new Vector3(-20, 0, 0));
            TP2.method = UITweener.Method.EaseIn;
            yield return new WaitForSeconds(0.1f);

            TweenPosition TP1 = TweenPosition.Begin(Root, 0.3f, new Vector3(720, 0, 0));
            TP1.method = UITweener.Method.EaseOut;

        }
        public static string CutSaveDataText(string mess)
        {

            // Text starting with "Check" or "Selection" is returned whole, newlines included, and
            // is never cut.
            if (mess.IndexOf("Check") == 0)		//2015.10.29要望（選独自特殊文字）
            {
                return mess;
            }

            if (mess.IndexOf("Selection") == 0) //2015.10.29要望（選独自特殊文字）
            {
                return mess;
            }

            mess = mess.Replace("\n", String.Empty);
            // The cut comes after newline removal: a 20 character caption becomes its first 16
            // characters plus "…", 17 in all, while exactly 17 characters pass unchanged.
            if (mess.Length > 17)
            {
                return mess.Substring(0, 16) + "…";
            }
            else
            {
                return mess;
            }

        }

        public static string JSON_serializeD(Dictionary<string, object> dic)
        {
            string jsonstr = string.Empty;
            Dictionary<string, object> setInfo;
            int parseCount = 5;
            // A try that throws lowers parseCount and loops again. The first try that completes
            // breaks out with parseCount still above zero, so the check below only fires after
            // five exceptions.
            while (parseCount > 0)
            {
                bool isDownCount = true;
                try
                {
                    jsonstr = MiniJSON.Json.Serialize(dic);
                    setInfo = MiniJSON.Json.Deserialize(jsonstr) as Dictionary<string, object>;
                }
                catch (Exception ex)
                {
                    ex.GetType();
                    parseCount--;
                    isDownCount = false;
                }

                if (isDownCount == true)
                {
                    break;
                }
            }
            if (parseCount <= 0)
            {
                DeviceConsole.Log("JSON_Serialize : Parse Failed");
                return string.Empty;
            }

            return jsonstr;
        }

        public static string JSON_serializeL(List<Dictionary<string, object>> dic)
        {
            string jsonstr = string.Empty;
            List<Dictionary<string, object>> setInfo;
            int parseCount = 5;
            while (parseCount > 0)
            {
                bool isDownCount = true;
                try
                {
                    jsonstr = MiniJSON.Json.Serialize(dic);
                    setInfo = MiniJSON.Json.Deserialize(jsonstr) as List<Dictionary<string, object>>;
                }
                catch (Exception ex)
                {
                    ex.GetType();
                    parseCount--;
                    isDownCount = false;
                }

                if (isDownCount == true)
                {
                    break;
                }
            }
            if (parseCount <= 0)
            {
                DeviceConsole.Log("JSON_Serialize : Parse Failed");
                return string.Empty;
            }

            return jsonstr;
        }

        public static Dictionary<string, object> JSON_DeserializeD(string str)
        {
            string jsonstr = string.Empty;
            Dictionary<string, object> dic = null;
            int parseCount = 5;
            while (parseCount > 0)
            {
                bool isDownCount = true;
                try
                {
                    // The as cast yields null rather than throwing when the JSON root is not an
                    // object, so the caller gets null in that case too.
                    dic = MiniJSON.Json.Deserialize(str) as Dictionary<string, object>;
                    jsonstr = MiniJSON.Json.Serialize(dic);
                }
                catch (Exception ex)
                {
                    ex.GetType();
                    parseCount--;
                    isDownCount = false;
                }

                if (isDownCount == true)
                {
                    break;
                }
            }
            if (parseCount <= 0)
            {
                DeviceConsole.Log("JSON_Deserialize : Parse Failed");
                return null;
            }

            return dic;
        }

        public static List<Dictionary<string, object>> JSON_DeserializeL(string str)
        {
            string jsonstr = string.Empty;
            List<Dictionary<string, object>> dic = null;
            int parseCount = 5;
            while (parseCount > 0)
            {
                bool isDownCount = true;
                try
                {
                    dic = MiniJSON.Json.Deserialize(str) as List<Dictionary<string, object>>;
                    jsonstr = MiniJSON.Json.Serialize(dic);
                }
                catch (Exception ex)
                {
                    ex.GetType();
                    parseCount--;
                    isDownCount = false;
                }

                if (isDownCount == true)
                {
                    break;
                }
            }
            if (parseCount <= 0)
            {
                DeviceConsole.Log("JSON_Deserialize : Parse Failed");
                return null;
            }

            return dic;
        }

    }
}
