/*
 * Static debug-output helpers. The private Convert methods write a value as text lines into a
 * StringBuilder, indenting each line by depth copies of STEP. They write placeholder lines for
 * null and empty input. They return the same builder they were given, so several conversions can
 * be chained into one message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

namespace ScenarioEngine
{
    public static class Debugger
    {
        /// <summary>
        /// STEP is one level of indentation, three spaces; ARROW joins an index or a key to its
        /// value in the listing lines.
        /// </summary>
        private const string STEP = "   ";
        private const string ARROW = " -> ";
        private const string NULL_STRING = "null!";
        private const string EMPTY_ARRAY = "array is empty!";
        private const string EMPTY_LIST = "list is empty!";
        private const string EMPTY_DICTIONARY = "dictionary is empty!";

        #region Log

        public static void Log(string message)
        {
        }

        public static void Log(string message, object item)
        {
        }

        public static void Log(string message, object[] item)
        {
        }

        public static void Log<T>(string message, ICollection<T> item)
        {
        }

        public static void Log<T1, T2>(string message, Dictionary<T1, T2> item)
        {
        }

        #endregion


        #region LogError

        public static void Error(string message)
        {
        }

        public static void Error(string message, object item)
        {
        }

        public static void Error(string message, object[] item)
        {
        }

        public static void Error<T>(string message, ICollection<T> item)
        {
        }

        public static void Error<T1, T2>(string message, Dictionary<T1, T2> item)
        {
        }

        #endregion

        #region Exception

        public static void Exception(string message)
        {
        }

        public static void Exception(string message, object item)
        {
        }

        public static void Exception(string message, object[] item)
        {
        }

        public static void Exception<T>(string message, ICollection<T> item)
        {
        }

        public static void Exception<T1, T2>(string message, Dictionary<T1, T2> item)
        {
        }

        #endregion

        #region EngineException

        public static void EngineException(string message)
        {
        }

        public static void EngineException(string message, object item)
        {
        }

        public static void EngineException(string message, object[] item)
        {
        }

        public static void EngineException<T>(string message, ICollection<T> item)
        {
        }

        public static void EngineException<T1, T2>(string message, Dictionary<T1, T2> item)
        {
        }

        #endregion

        /// <summary>
        /// Every line any converter writes passes through here. Depth 0 adds no indent, and depth 2
        /// adds six spaces. AppendLine ends each entry with the platform newline.
        /// </summary>
        private static void AddMessage(StringBuilder builder, int depth, string message)
        {
            for (int i = 0; i < depth; i++)
            {
                builder.Append(STEP);
            }
            builder.AppendLine(message);
        }

        /// <summary>
        /// Convert.ToString gives the object's own text. Null is caught first, so the output reads
        /// "null!" rather than a blank line.
        /// </summary>
        private static StringBuilder ConvertObject(StringBuilder builder, int depth, object item)
        {
            if (item == null)
            {
                AddMessage(builder, depth, NULL_STRING);
            }
            else
            {
                AddMessage(builder, depth, Convert.ToString(item));
            }

            return builder;
        }

        /// <summary>
        /// Writes one line per element as "index -&gt; value", for example "0 -&gt; a" and then "1
        /// -&gt; b". A null array and an empty array each get their own placeholder line, so the
        /// two cases can be told apart.
        /// </summary>
        private static StringBuilder ConvertArray(StringBuilder builder, int depth, object[] item)
        {
            if (item == null)
            {
                AddMessage(builder, depth, NULL_STRING);
            }
            else if (item.Length == 0)
            {
                AddMessage(builder, depth, EMPTY_ARRAY);
            }
            else
            {
                for (int i = 0, count = item.Length; i < count; i++)
                {
                    AddMessage(builder, depth, i + ARROW + item[i]);
                }
            }

            return builder;
        }

        /// <summary>
        /// ICollection has no indexer, so a counter numbers the elements in enumeration order. The
        /// output has the same "index -&gt; value" form as arrays, but the empty case prints the
        /// list placeholder.
        /// </summary>
        private static StringBuilder ConvertList<T>(StringBuilder builder, int depth, ICollection<T> item)
        {
            if (item == null)
            {
                AddMessage(builder, depth, NULL_STRING);
            }
            else if (item.Count == 0)
            {
                AddMessage(builder, depth, EMPTY_LIST);
            }
            else
            {
                int i = 0;
                foreach (T value in item)
                {
                    AddMessage(builder, depth, i + ARROW + Convert.ToString(value));
                    i++;
                }
            }

            return builder;
        }

        /// <summary>
        /// The null and empty placeholders sit at depth, but entries go one level deeper. At depth
        /// 0 an entry reads "   key -&gt; value". Entries follow the dictionary's enumeration
        /// order, not a sorted order.
        /// </summary>
        private static StringBuilder ConvertDictionary<T1, T2>(StringBuilder builder, int depth, Dictionary<T1, T2> item)
        {
            if (item == null)
            {
                AddMessage(builder, depth, NULL_STRING);
            }
            else if (item.Count == 0)
            {
                AddMessage(builder, depth, EMPTY_DICTIONARY);
            }
            else
            {
                foreach (KeyValuePair<T1, T2> keyValue in item)
                {
                    AddMessage(builder, depth + 1, Convert.ToString(keyValue.Key) + ARROW + Convert.ToString(keyValue.Value));
                }
            }

            return builder;
        }
    }
}
