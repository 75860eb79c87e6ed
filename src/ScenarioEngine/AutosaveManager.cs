/*
 * Keeps the current reading position (chapter, paragraph, script, page and title) in a singleton,
 * exposed through static properties. Initialize must run after SaveData is initialized, because it
 * copies SaveData.autosave into these fields. After that, the setters change only this in-memory
 * state. Only ToNextPage and Set write the state back through Save. Save also raises
 * SaveData.system's furthest-reached position and persists everything.
 */
namespace ScenarioEngine
{
    public class AutosaveManager : Singleton<AutosaveManager> {

        public static int chapter {
            get { return instance._chapter; }
            private set { instance._chapter = value; }
        }
        public static int paragraph {
            get { return instance._paragraph; }
            private set { instance._paragraph = value; }
        }
        public static int page {
            get { return instance._page; }
            private set { instance._page = value; }
        }
        public static string title {
            get { return instance._title; }
            private set { instance._title = value; }
        }
        public static string script {
            get { return instance._script; }
            private set { instance._script = value; }
        }


        int _page = 0;
        int _chapter = 1;
        int _paragraph = 1;
        string _title = string.Empty;
        string _script = string.Empty;


        /// <summary>
        /// Throws unless SaveData is initialized. When ResourceManager reports a page, script and
        /// page come from there instead of the save. Chapter, paragraph and title still come from
        /// the save.
        /// </summary>
        public static void Initialize() {
            if(!SaveData.isInitialized) {
                throw new ScenarioEngineException("autosave manager's initialization require savedata manager initialization!");
            }

            SaveData.Autosave autosave = SaveData.autosave;
            chapter = autosave.chapter;
            paragraph = autosave.paragraph;
            script = autosave.script;
            title = autosave.title;
            page = autosave.page;

            if(ResourceManager.HasPage()) {
                Debugger.Log("script start from local setting file. ex: AdventureDataPath.txt");
                script = ResourceManager.GetFirstScriptFilename();
                page = ResourceManager.GetPage();
            }
            else {
                Debugger.Log("script start from save data");
            }
        }

        /// <summary>
        /// True when a script name is set. A fresh Autosave holds an empty script, so this reads
        /// false until one is assigned.
        /// </summary>
        public static bool Has() {
            return !string.IsNullOrEmpty(script);
        }

        /// <summary>
        /// Starts a new script at page 0 without saving, so nothing is persisted until the next
        /// ToNextPage or Set.
        /// </summary>
        public static void SetScript(string script, string title) {
            AutosaveManager.script = script;
            AutosaveManager.title = title;
            page = 0;
        }
        /// <summary>
        /// Advances one page and saves at once, so page 3 is stored as 4 along with the new title.
        /// </summary>
        public static void ToNextPage(string title) {
            AutosaveManager.title = title;
            ++page;

            Save();
        }
        public static void SetChapter(int chapter) {
            AutosaveManager.chapter = chapter;
        }
        public static void SetParagraph(int paragraph) {
            AutosaveManager.paragraph = paragraph;
        }
        /// <summary>
        /// Replaces the whole position and saves it in one step.
        /// </summary>
        public static void Set(int chapter, int paragraph, string script, int page, string title) {
            AutosaveManager.chapter = chapter;
            AutosaveManager.paragraph = paragraph;
            AutosaveManager.script = script;
            AutosaveManager.page = page;
            AutosaveManager.title = title;

            Save();
        }
        /// <summary>
        /// While SaveData.isSkip is set, the Autosave setters ignore these writes and SaveData.Save
        /// returns early.
        /// </summary>
        private static void Save() {
            SaveData.Autosave autosave = SaveData.autosave;
            autosave.chapter = chapter;
            autosave.paragraph = paragraph;
            autosave.script = script;
            autosave.title = title;
            autosave.page = page;

            // System keeps the furthest point reached, ordered by chapter and then paragraph. From
            // (2,5): autosave (2,7) gives (2,7); (1,9) leaves it unchanged; (3,1) gives (3,1).
            SaveData.System system = SaveData.system;
            if(system.chapter < autosave.chapter) {
                system.chapter = autosave.chapter;
                system.paragraph = autosave.paragraph;
            }
            else if(system.chapter == autosave.chapter && system.paragraph < autosave.paragraph) {
                system.paragraph = autosave.paragraph;
            }

            SaveData.Save();
        }
    } // class
} // namespace
