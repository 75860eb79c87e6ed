/*
 * Shared helpers on one singleton instance. Color factories turn ints or strings in a given number
 * base into a Unity Color, and fall back to white when parsing fails. Delay runs a callback
 * through a coroutine. DelayUpdate queues callbacks that the instance's per-frame Update fires
 * once their end time passes. The JSON helpers pass through to MiniJSON and cast its untyped
 * results into typed lists and dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Obnedor;
using MiniJSON = Obnedor.MiniJSON;

namespace ScenarioEngine
{
    [Serializable]
    public class Utility : Singleton<Utility>
    {
        /// <summary>
        /// Full channel value. Dividing by COLOR_MAX_FLOAT maps 0..255 onto 0..1.
        /// </summary>
        private const int COLOR_MAX_INT = 0xff;
        private const float COLOR_MAX_FLOAT = 255.0f;

        /// <summary>
        /// A queued DelayUpdate entry: the Time.time at which it becomes due, and the callback to
        /// run.
        /// </summary>
        private struct DelayItem
        {
            public float endTime;
            public Action callback;

            public DelayItem(float endTime, Action callback)
            {
                this.endTime = endTime;
                this.callback = callback;
            }
        }

        #region Member

        /// <summary>
        /// delayUpdateList holds pending items. removeList is scratch space, filled and cleared
        /// within a single Update.
        /// </summary>
        private LinkedList<DelayItem> delayUpdateList = new LinkedList<DelayItem>();
        private LinkedList<DelayItem> removeList = new LinkedList<DelayItem>();

        #endregion

        #region Method

        public static Color CreateColor(int red, int green, int blue)
        {
            return CreateColor(red, green, blue, COLOR_MAX_INT);
        }


        /// <summary>
        /// There is no clamping, so 128 gives about 0.502 and 300 gives about 1.176.
        /// </summary>
        public static Color CreateColor(int red, int green, int blue, int alpha)
        {
            return new Color(red / COLOR_MAX_FLOAT, green / COLOR_MAX_FLOAT, 
                blue / COLOR_MAX_FLOAT, alpha / COLOR_MAX_FLOAT);
        }


        public static Color CreateColorFromCammaString(string color)
        {
            return CreateColorFromCammaString(color, 10);
        }


        public static Color CreateColorFromCammaString(string color, int format)
        {
            // Splits "255,128,0" into three parts and "255,128,0,64" into four.
            string[] list = color.Split(new char[]{','});

            if(list.Length == 4)
            {
                return CreateColor(list[0], list[1], list[2], list[3], format);
            }
            else
            {
                // Any count other than 4 takes the first three parts. Fewer than three parts
                // throws IndexOutOfRangeException here, outside the try in the parsing overload.
                return CreateColor(list[0], list[1], list[2], format);
            }
        }


        public static Color CreateColor(string color)
        {
            return CreateColor(color, 10);
        }


        public static Color CreateColor(string color, int format)
        {
            string colorString = color;

            // Strips a one-character prefix from 7 or 9 character input, so "#FF8000" becomes
            // "FF8000" and "#FF800040" keeps its alpha pair.
            if(color.Length == 7 || color.Length == 9)
            {
                colorString = color.Substring(1);
            }

            // Expects two characters per channel. A string shorter than 6 characters throws
            // ArgumentOutOfRangeException before any parsing starts.
            string red = colorString.Substring(0, 2);
            string green = colorString.Substring(2, 2);
            string blue = colorString.Substring(4, 2);

            if(colorString.Length == 8)
            {
                return CreateColor(red, green, blue, colorString.Substring(6, 2), format);
            }
            else
            {
                return CreateColor(red, green, blue, format);
            }
        }


        public static Color CreateColor(string red, string green, string blue)
        {
            // The alpha string "255" is parsed in base 10 here.
            return CreateColor(red, green, blue, "255", 10);
        }


        public static Color CreateColor(string red, string green, string blue, int format)
        {
            // Writes full alpha in the same base as the channels. Base 16 gives "ff" and base 10
            // gives "255", so it parses back to 255. Convert.ToString accepts only bases 2, 8, 10
            // and 16.
            return CreateColor(red, green, blue, Convert.ToString(COLOR_MAX_INT, format), format);
        }


        public static Color CreateColor(string red, string green, string blue, string alpha)
        {
            return CreateColor(red, green, blue, alpha, 10);
        }


        public static Color CreateColor(string red, string green, string blue, string alpha, int format)
        {
            Color color = Color.white;

            try
            {
                // format is the base for Convert.ToInt32. With 16, "FF","80","00" become
                // 255,128,0. Any FormatException, overflow or bad base ends in the catch below.
                color = CreateColor(Convert.ToInt32(red, format), Convert.ToInt32(green, format),
                    Convert.ToInt32(blue, format), Convert.ToInt32(alpha, format));
            }
            catch
            {
                // Any parse failure on any channel gives opaque white rather than a partial color.
                color = Color.white;
            }

            return color;
        }

        public static void Delay(Action callback)
        {
            Delay(0.0f, callback);
        }


        public static void Delay(float time, Action callback)
        {
            // The wait is WaitForSeconds, so it follows scaled game time. A null callback is
            // checked only after the wait.
            instance.StartCoroutine(instance._Delay(time, callback));
        }


        /// <summary>
        /// Lets code start a coroutine on the shared instance.
        /// </summary>
        public static Coroutine Coroutine(IEnumerator routine)
        {
            return instance.StartCoroutine(routine);
        }


        public static void DelayUpdate(Action after)
        {
            DelayUpdate(0.0f, after);
        }


        public static void DelayUpdate(float time, Action callback)
        {
            if (callback != null)
            {
                // Null callbacks are dropped. The extra 0.0001 puts the end time above the current
                // Time.time, so an item queued with zero delay is not due in the Update of the
                // frame that queued it.
                DelayItem item = new DelayItem(Time.time + time + 0.0001f, callback);
                instance.delayUpdateList.AddLast(item);
            }
        }

        public static Dictionary<string, T> JsonToDictionary<T>(object dictionary)
        {
            Dictionary<string, T> newDictionary = new Dictionary<string, T>();
            // A null input, or one that is not a Dictionary<string, object>, gives an empty
            // dictionary rather than an error.
            if (dictionary == null)
            {
                return newDictionary;
            }

            Dictionary<string, object> dictionaryTmp = dictionary as Dictionary<string, object>;
            if (dictionaryTmp == null)
            {
                return newDictionary;
            }

            foreach (var kvp in dictionaryTmp)
            {
                // An explicit cast of a boxed value needs the exact type, for value types, or a
                // compatible reference type; otherwise InvalidCastException stops the conversion
                // partway.
                newDictionary.Add(kvp.Key, (T)kvp.Value);
            }

            return newDictionary;
        }

        public static List<T> JsonToList<T> (object list)
        {
            List<T> newList = new List<T>();

            if (list == null)
            {
                return newList;
            }

            List<object> listTmp = list as List<object>;
            if (listTmp == null)
            {
                return newList;
            }

            foreach (var item in listTmp)
            {
                // The same cast rule applies to each element. A null or non-List<object> input
                // gives an empty list.
                newList.Add((T)item);
            }
            
            return newList;
        }

        //Jsonから取り出す
        public static object DeserializeJson(string json)
        {
            return MiniJSON.Json.Deserialize(json);
        }

        //Jsonに格納する
        public static string SerializeJson(object jsonObject)
        {
            return MiniJSON.Json.Serialize(jsonObject);
        }

        #endregion

        #region RESERVEDWORD

        IEnumerator _Delay(float time, Action callback)
        {
            yield return new WaitForSeconds(time);
            if (callback != null)
            {
                callback();
            }
        }


        void Update()
        {
            // Skips all work in frames with nothing queued.
            if (instance.delayUpdateList.Count > 0)
            {
                float time = Time.time;
                // Due items are only gathered in this loop. Removing them from the list while it
                // is being enumerated would throw InvalidOperationException.
                foreach (DelayItem item in delayUpdateList)
                {
                    if (item.endTime <= time)
                    {
                        removeList.AddLast(item);
                    }
                }

                try
                {
                    foreach (DelayItem item in removeList)
                    {
                        // A callback that schedules a new DelayUpdate adds it to delayUpdateList,
                        // which is not being walked at this point, so it runs on a later frame. If a
                        // callback throws, removeList is still cleared and that item does not run again.
                        // Remove matches by value equality on the struct, so of two items with the
                        // same end time and delegate, the first one is removed.
                        delayUpdateList.Remove(item);
                        item.callback();
                    }
                }
                finally
                {
                    removeList.Clear();
                }
            }
        }
        #endregion
    }
}
