/*
 * Attaches a string key-value store to a GameObject so other code can set a value and later test
 * it for equality. GetObject returns the existing component or adds one. The dictionary is created
 * in Awake, so it exists only once Unity has run Awake for the component.
 */
using UnityEngine;
using Obnedor;
using System.Collections.Generic;

namespace Obnedor
{

    public class ParameterStacker : MonoBehaviour
    {
        private Dictionary<string, string> strings;

        public static ParameterStacker GetObject(GameObject go)
        {
            ParameterStacker ps = getCompo(go);
            if (ps == null)
            {
                return go.AddComponent<ParameterStacker>();
            }
            return ps;
        }
        public static ParameterStacker getCompo(GameObject go)
        {
            return go.GetComponent<ParameterStacker>();
        }

        void Awake()
        {
            strings = new Dictionary<string, string>();
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
        public void SetString(string key, string val)
        {
            // A repeated key overwrites the earlier value.
            strings[key] = val;
        }
        public bool isEqualValue(string key, string val)
        {
            // A missing key gives false rather than throwing.
            if (strings.ContainsKey(key) == true)
            {
                if (strings[key].CompareTo(val) == 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
