/*
 * Holds persistent progress in a singleton as two records, mirrored into one JSON dictionary.
 * System holds the furthest chapter and paragraph plus flags and is stored at the top level.
 * Autosave is nested under the namespace key given by name. Both Initialize overloads set the name
 * and listener and then rebuild the dictionary. Save stamps the time, rebuilds and notifies the
 * listener. While isSkip is set, the record setters drop writes, the flags getters hand out copies
 * and Save does nothing.
 */
using System;
using System.Collections.Generic;
using Obnedor;
using MiniJSON = Obnedor.MiniJSON;

namespace ScenarioEngine
{
    public class SaveData : Singleton<SaveData> {

        /// <summary>
        /// Bundles both records for the Initialize overload that takes ready-made objects.
        /// </summary>
        public class All {

            public SaveData.System system { get; private set; }
            public SaveData.Autosave autosave { get; private set; }

            public All(SaveData.System system, SaveData.Autosave autosave) {
                this.system = system;
                this.autosave = autosave;
            }
        }

        /// <summary>
        /// While isSkip is set, the setters discard writes. The flags getter returns a copy, so
        /// edits to it do not reach the stored dictionary.
        /// </summary>
        public class System {
            int _chapter = 1;
            int _paragraph = 1;
            Dictionary<string, string> _flags = new Dictionary<string, string>();

            public int chapter {
                get { return this._chapter; }
                set {
                    if(SaveData.isSkip)
                        return;
                    this._chapter = value;
                }
            }
            public int paragraph {
                get { return this._paragraph; }
                set {
                    if(SaveData.isSkip)
                        return;
                    this._paragraph = value;
                }
            }
            public Dictionary<string, string> flags {
                get {
                    if(SaveData.isSkip)
                        return DeepCopyFlags(this._flags);
                    return this._flags;
                }
                set {
                    if(SaveData.isSkip)
                        return;
                    this._flags = value;
                }
            }
        }
        /// <summary>
        /// Same skip rules as System. _time is a public field, so writing it directly goes around
        /// the isSkip check that the time property applies.
        /// </summary>
        public class Autosave {
            int _page = 0;
            string _script = string.Empty;
            int _chapter = 1;
            int _paragraph = 1;
            string _title = string.Empty;
            public long _time = 0L;
            Dictionary<string, string> _flags = new Dictionary<string, string>();

            public int chapter {
                get { return this._chapter; }
                set {
                    if(SaveData.isSkip)
                        return;
                    _chapter = value;
                }
            }
            public int paragraph {
                get { return this._paragraph; }
                set {
                    if(SaveData.isSkip)
                        return;
                    this._paragraph = value;
                }
            }
            public string script {
                get { return this._script; }
                set {
                    if(SaveData.isSkip)
                        return;
                    this._script = value;
                }
            }
            public int page {
                get { return this._page; }
                set {
                    if(SaveData.isSkip)
                        return;
                    this._page = value;
                }
            }
            public string title {
                get { return this._title; }
                set {
                    if(SaveData.isSkip)
                        return;
                    this._title = value;
                }
            }
            public long time {
                get { return this._time; }
                set {
                    if(SaveData.isSkip)
                        return;
                    this._time = value;
                }
            }
            public Dictionary<string, string> flags {
                get {
                    if(SaveData.isSkip)
                        return DeepCopyFlags(this._flags);
                    return this._flags;
                }
                set {
                    if(SaveData.isSkip)
                        return;
                    this._flags = value;
                }
            }
        }

        /// <summary>
        /// System sits at the top level of the JSON. The other keys belong to the autosave entry
        /// nested under the namespace.
        /// </summary>
        public const string SYSTEM = "system";
        public const string AUTOSAVE = "autosave";
        public const string CHAPTER = "chapter";
        public const string PARAGRAPH = "paragraph";
        public const string FLAGS = "flags";
        public const string SCRIPT = "script";
        public const string PAGE = "page";
        public const string TITLE = "title";
        public const string TIME = "time";

        /// <summary>
        /// Holds every namespace read from the loaded string. _Save overwrites only the system
        /// entry and the current namespace, so other namespaces survive in jsonString.
        /// </summary>
        Dictionary<string, object> json = new Dictionary<string, object>();
        SaveDataListener listener = null;
        SaveData.System _system = new SaveData.System();
        SaveData.Autosave _autosave = new SaveData.Autosave();
        string _name = string.Empty;
        bool _isSkip = false;
        bool _isInitialized = false;


        public static SaveData.System system {
            get { return instance._system; }
            private set { instance._system = value; }
        }
        public static SaveData.Autosave autosave {
            get { return instance._autosave; }
            private set { instance._autosave = value; }
        }
        public static string name {
            get { return instance._name; }
            private set { instance._name = value; }
        }
        /// <summary>
        /// Serializes the whole dictionary on every read.
        /// </summary>
        public static string jsonString {
            get { return MiniJSON.Json.Serialize(instance.json); }
        }
        public static bool isSkip {
            get { return instance._isSkip; }
            set { instance._isSkip = value; }
        }
        public static bool isInitialized {
            get { return instance._isInitialized; }
            private set { instance._isInitialized = value; }
        }


        /// <summary>
        /// Replaces autosave with a fresh record but keeps system unless the JSON has a system
        /// entry. Once an entry is present, each key read by indexer must exist or the dictionary
        /// throws. If isSkip is already set, the loaded values are dropped by the setters.
        /// </summary>
        public static void Initialize(SaveDataListener listener, string name, string saveDataJsonString) {
            _Initialize(listener, name);
            autosave = new SaveData.Autosave();

            if(!string.IsNullOrEmpty(saveDataJsonString)) {
                instance.json = Utility.JsonToDictionary<object>(MiniJSON.Json.Deserialize(saveDataJsonString));

                if(instance.json.ContainsKey(SYSTEM)) {
                    var systemJson = Utility.JsonToDictionary<object>(instance.json[SYSTEM]);
                    system.chapter = ObnedorTools.ToInt(systemJson[CHAPTER]);
                    system.paragraph = ObnedorTools.ToInt(systemJson[PARAGRAPH]);
                    system.flags = Utility.JsonToDictionary<string>(systemJson[FLAGS]);
                }
                if(instance.json.ContainsKey(name)) {
                    var dataJson = Utility.JsonToDictionary<object>(instance.json[name]);

                    if(dataJson.ContainsKey(AUTOSAVE)) {
                        var autosaveJson = Utility.JsonToDictionary<object>(dataJson[AUTOSAVE]);
                        autosave.chapter = ObnedorTools.ToInt(autosaveJson[CHAPTER]);
                        autosave.paragraph = ObnedorTools.ToInt(autosaveJson[PARAGRAPH]);
                        autosave.script = (string)autosaveJson[SCRIPT];
                        autosave.page = ObnedorTools.ToInt(autosaveJson[PAGE]);
                        autosave.title = (string)autosaveJson[TITLE];
                        autosave.time = (long)autosaveJson[TIME];
                        autosave.flags = Utility.JsonToDictionary<string>(autosaveJson[FLAGS]);
                    }
                }
            }

            // Rebuilds the dictionary even from an empty string, giving defaults such as chapter
            // 1, paragraph 1 and page 0.
            _Save();

            Debugger.Log("save data namespace is", name);
            Debugger.Log("load json string is", saveDataJsonString);
            Debugger.Log("load json string (created internally) is", jsonString);
        }
        /// <summary>
        /// A null All or a null part keeps the current record. Supplied records with null flags get
        /// an empty dictionary.
        /// </summary>
        public static void Initialize(SaveDataListener listener, string name, SaveData.All all) {
            _Initialize(listener, name);

            if(all != null) {
                if(all.system != null) {
                    system = all.system;
                    if(system.flags == null)
                        system.flags = new Dictionary<string, string>();
                }
                if(all.autosave != null) {
                    autosave = all.autosave;
                    if(autosave.flags == null)
                        autosave.flags = new Dictionary<string, string>();
                }
            }

            _Save();

            Debugger.Log("save data namespace is", name);
            Debugger.Log("load json string (created internally) is", jsonString);
        }


        /// <summary>
        /// Ticks count 100-nanosecond intervals. The listener is notified after the rebuild, so it
        /// can read the new jsonString.
        /// </summary>
        public static void Save() {
            if(isSkip)
                return;

            autosave.time = global::System.DateTime.Now.Ticks;

            _Save();
            Debugger.Log("save data. save data is", jsonString);

            if(instance.listener != null)
                instance.listener.OnSaveDataUpdate();
        }


        /// <summary>
        /// Throws on a null or empty namespace. Otherwise it marks the instance initialized before
        /// storing the name and listener.
        /// </summary>
        static void _Initialize(SaveDataListener listener, string name) {
            if(string.IsNullOrEmpty(name)) {
                throw new ScenarioEngineException("save namespace is required namespace!");
            }
            isInitialized = true;
            SaveData.name = name;
            instance.listener = listener;
        }
        /// <summary>
        /// The flags dictionaries are stored by reference, so later flag edits appear in jsonString
        /// without calling _Save. Under isSkip the getters return copies, so copies are stored
        /// instead.
        /// </summary>
        static void _Save() {
            var systemJson = new Dictionary<string, object>();
            systemJson[CHAPTER] = system.chapter;
            systemJson[PARAGRAPH] = system.paragraph;
            systemJson[FLAGS] = system.flags;
            instance.json[SYSTEM] = systemJson;

            var autosaveJson = new Dictionary<string, object>();
            autosaveJson[CHAPTER] = autosave.chapter;
            autosaveJson[PARAGRAPH] = autosave.paragraph;
            autosaveJson[SCRIPT] = autosave.script;
            autosaveJson[PAGE] = autosave.page;
            autosaveJson[TITLE] = autosave.title;
            autosaveJson[TIME] = autosave.time;
            autosaveJson[FLAGS] = autosave.flags;

            var dataJson = new Dictionary<string, object>();
            dataJson[AUTOSAVE] = autosaveJson;
            instance.json[name] = dataJson;
        }

        /// <summary>
        /// Copying the pairs is enough because strings are immutable, and keys from a dictionary
        /// cannot collide.
        /// </summary>
        static Dictionary<string, string> DeepCopyFlags(Dictionary<string, string> flags) {
            var result = new Dictionary<string, string>();
            foreach(var pair in flags) {
                result.Add(pair.Key, pair.Value);
            }
            return result;
        }
    } // class
} // namespace
