/*
 * Holds the game's persistent state: system, limiter-item, game-progress, auto-save and five
 * continue-slot data, plus a queue of pending item-consumption records. Init (run once from Awake)
 * builds defaults and then overlays them from two masked binary JSON files under
 * Application.persistentDataPath. Start then upgrades older progress and limiter data through
 * ConvertSaveDataVersions. Callers change the public objects and call WriteSaveData, which only
 * marks the state dirty; LateUpdate writes both files at most once per frame, through a temp file
 * that is checked before and after it replaces the target. Scene-to-scene parameters, chapter
 * titles, flow-chart loading and URL helpers share the same singleton, reached through
 * GetDataManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Obnedor.MiniJSON;

namespace Obnedor
{
    public class DataManager : MonoBehaviour
    {

        #region constant

        /// <summary>
        /// Keys of the restore dictionary built by CreateRestoreSaveDataDictionay and read by
        /// RestoreSaveDataFromDictionay; they differ from the camelCase keys used inside the local
        /// save files.
        /// </summary>
        private const string JSON_KEY_AUTOSAVEDATA    = "auto_savedata";
        private const string JSON_KEY_CONTINUE_SAVEDATA  = "continue_savedata";
        private const string JSON_KEY_GAMEROOT_DATA  = "gameroot_data";

        /// <summary>
        /// File names are appended to Application.persistentDataPath; the "_temp" sibling that
        /// writeBytesFromText uses is derived from these paths.
        /// </summary>
        private const string SaveDataPath = "/oz_savedata.dat";
        private const string ContinueDataPath = "/oz_continue.dat";
        private const string HistoryDataPath = "/oz_history.dat";
        /// <summary>
        /// Its ASCII bytes form the repeating key used by jamEncode and jamDecode.
        /// </summary>
        private const string JammerString = "JAMMER_KEY_PLACEHOLDER";
        /// <summary>
        /// Equals 1 &lt;&lt; 24, so it matches the header bytes 1, 0, 0, 0 that writeBytesFromText
        /// writes, read big-endian by readTextFromBinaryFile.
        /// </summary>
        private const int SaveDataVersion = 16777216;
        /// <summary>
        /// Upper bound used by canBuyWings on passed chapter headers plus owned and requested
        /// wings.
        /// </summary>
        private const int TotalUseWings = 253;

        public const string URL_AppDL = "http://oz-app.example/nightmare_oz/store.php";
        public const string URL_Review = "http://oz-app.example/nightmare_oz/review.php";
        public const string URL_NightmareContents = "http://oz-app.example/nightmare_oz/contents.php";
        public const string URL_HelpSite = "http://nmp.example/info/support/ozTrouble.php?support_usercode=";

        /// <summary>
        /// Number of continue slots; continueData is padded to at least this many entries, and the
        /// continue file stores them under the keys "0" to "4".
        /// </summary>
        public const int saveSlotNum = 5;
        /// <summary>
        /// Size of chapterInfo; initChapterInformation stops reading titles once this many chapters
        /// are filled.
        /// </summary>
        public const int addEpisodeNum = 17;

        /// <summary>
        /// Flag key whose presence alone in gameRootData.Flags marks every scenario as read; its
        /// value is not checked.
        /// </summary>
        private const string CompAllReadKey = "clear";
        #endregion

        #region property

        public SystemSaveData systemSaveData;
        public LimiterItems limiterItems;
        public GameRootData gameRootData;
        public ContinueData autoSaveData;
        /// <summary>
        /// Filled with saveSlotNum initialised entries by initParameters; the slot index is the
        /// list index.
        /// </summary>
        public List<ContinueData> continueData;
        /// <summary>
        /// Pending consumption records, each identified by a transactionID that the Create*Queue
        /// methods keep unique within this list.
        /// </summary>
        public List<ItemConsumeQueue> itemConsumeData;
        public HistoryData historyData;
        /// <summary>
        /// Hand-off values between scenes; GetNextSceneParam removes a key on read unless told not
        /// to.
        /// </summary>
        public Dictionary<string, object> nextSceneParam;
        /// <summary>
        /// One entry per chapter, filled from the Data/ChapterTitle text asset by
        /// initChapterInformation.
        /// </summary>
        public ChapterInfo[] chapterInfo;

        #endregion

        #region property
        /// <summary>
        /// True only when the continue file existed at the last ReadFromFile, even if it held none
        /// of the expected keys.
        /// </summary>
        public bool isSaveData { get; private set; }
        /// <summary>
        /// Set by canDoAfterTouch and cleared 0.1 seconds later by TouchAfterCanDo.
        /// </summary>
        private bool isTouched;
        /// <summary>
        /// Set by WriteSaveData and consumed by LateUpdate, so many save requests in one frame lead
        /// to a single write.
        /// </summary>
        private bool bDirty;

        private bool initFinish = false;
        private bool bMaintenance = false;
        /// <summary>
        /// While true, _getFlowChartInfo tries the download loader before Resources; it becomes
        /// false after a download comes back empty and stays so until
        /// resetLoadFlowChartInfoFromFlag.
        /// </summary>
        private bool bDLarea = true;

        /// <summary>
        /// Table read by convertLimiterItems1: one comma-separated row per unlockable, with the
        /// crystal cost in the third column.
        /// </summary>
        [SerializeField]
        private TextAsset CrystalBonus;

        /// <summary>
        /// Text of the last flow chart loaded by _getFlowChartInfo; empty while a load is in
        /// progress or when nothing was found.
        /// </summary>
        public string FlowChartInfo { get; private set; }

        #endregion

        // s 外部アプリ起動系URL
        public static string URL_HomePageTop = "http://nmp.example/contents/game/oz/index.php";

        /// <summary>
        /// Each guide URL is rebuilt from MFRequest.BaseURL on every read, so it follows any change
        /// to the base; the setters discard the value assigned.
        /// </summary>
        public static string URL_UserGuideTop { get { return MFRequest.BaseURL + "/userguide/top.php"; } set { } }
        public static string URL_UserGuideWing { get { return MFRequest.BaseURL + "/userguide/wing.php"; } set { } }
        public static string URL_UserGuideSaveSlot { get { return MFRequest.BaseURL + "/userguide/saveslot.php"; } set { } }
        public static string URL_UserGuideInvite { get { return MFRequest.BaseURL + "/userguide/invite.php"; } set { } }
        public static string URL_UserGuideHandover { get { return MFRequest.BaseURL + "/userguide/handover.php"; } set { } }
        public static string URL_UserGuideWallPaper { get { return MFRequest.BaseURL + "/userguide/wallpaper.php"; } set { } }
        public static string URL_UserGuideTerms { get { return MFRequest.BaseURL + "/userguide/terms.php"; } set { } }
        public static string URL_UserGuidePolicy { get { return MFRequest.BaseURL + "/userguide/policy.php"; } set { } }
        public static string URL_UserGuideItemSpec { get { return MFRequest.BaseURL + "/userguide/itemspec.php"; } set { } }
        public static string URL_UserGuideTrade { get { return MFRequest.BaseURL + "/userguide/trade.php"; } set { } }
        public static string URL_UserGuideOtherTerms { get { return MFRequest.BaseURL + "/userguide/otherterms.php"; } set { } }
        public static string URL_UserGuideWallPaperConditions { get { return MFRequest.BaseURL + "/userguide/wpconditions.php"; } set { } }
        public static string URL_UserGuideKusanone { get { return MFRequest.BaseURL + "/userguide/kusanone.php"; } set { } }
        public static string URL_PresentImage { get { return MFRequest.BaseURL + "/present/"; } set { } }
        public static string URL_Wall10 { get { return MFRequest.BaseURL + "/wall/miaceimcztc.php"; } set { } }
        public static string URL_Wall20 { get { return MFRequest.BaseURL + "/wall/awecra8mxty.php"; } set { } }
        public static string URL_Wall30 { get { return MFRequest.BaseURL + "/wall/vxserizsd09.php"; } set { } }
        public static string URL_Wall40 { get { return MFRequest.BaseURL + "/wall/wefnijvxdyu.php"; } set { } }
        public static string URL_Wall50 { get { return MFRequest.BaseURL + "/wall/m8dfguhzdsf.php"; } set { } }
        public static string URL_UserGuideEpisode { get { return MFRequest.BaseURL + "/userguide/episode.php"; } set { } }
        public static string URL_MaintenanceInfo { get { return "http://nmp.example/info/mainte/mainte_oz.php"; } set { } }
        // e 外部アプリ起動系URL

        public static DataManager dataManager = null;

        #region AppData
        /// <summary>
        /// Fetches the instance from CommonManager on first use and caches it in the static field;
        /// later calls return the cached instance without checking it again.
        /// </summary>
        public static DataManager GetDataManager ()
        {
            if (dataManager == null)
            {
                CommonManager cm = CommonManager.GetInstance ();
                dataManager = cm.GetOptionManager<DataManager> ();
            }
            return dataManager;
        }
        #endregion

        /// <summary>
        /// Removing first lets an existing key be replaced instead of making Dictionary.Add throw
        /// on a duplicate key.
        /// </summary>
        public void AddNextSceneParam (string key, object o)
        {
            RemoveNextSceneParam (key);
            nextSceneParam.Add (key, o);
        }

        public void RemoveNextSceneParam (string key)
        {
            if (ContainsNextSceneParam (key))
            {
                nextSceneParam.Remove (key);
            }
        }

        /// <summary>
        /// The value is cast with "as", so a stored value of another type gives null, yet the key
        /// is still removed when isDeleteKey is true.
        /// </summary>
        public T GetNextSceneParam<T> (string key, bool isDeleteKey = true) where T : class
        {
            T result = null;
            if (ContainsNextSceneParam (key))
            {
                result = nextSceneParam[key] as T;
                if (isDeleteKey)
                {
                    RemoveNextSceneParam (key);
                }
            }
            return result;
        }

        public object GetNextSceneParam (string key, bool isDeleteKey = true)
        {
            object result = null;
            if (ContainsNextSceneParam (key))
            {
                result = nextSceneParam[key];
                if (isDeleteKey)
                {
                    RemoveNextSceneParam (key);
                }
            }
            return result;
        }

        public bool ContainsNextSceneParam (string key)
        {
            return nextSceneParam.ContainsKey (key);
        }

        private void Awake ()
        {
            Init ();
        }

        /// <summary>
        /// Guarded by initFinish so that Awake and any earlier explicit call set up the state only
        /// once; initParameters itself has no such guard.
        /// </summary>
        public void Init ()
        {
            if (initFinish)
            {
                return;
            }
            initFinish = true;
            isTouched = false;
            initParameters ();
            initChapterInformation ();
        }

        /// <summary>
        /// Waits for the progress and limiter-item upgrades to finish before logging the limiter
        /// state; the upgrade always ends by requesting a save.
        /// </summary>
        private IEnumerator Start ()
        {
            yield return StartCoroutine (ConvertSaveDataVersions ());
            DeviceConsole.Log ("<color=yellow>" + limiterItems.ToString () + "</color>");
        }

        private void Update ()
        {
        }

        /// <summary>
        /// Runs after all Update calls, so any state changed this frame is in memory before the
        /// write; bDirty is cleared even when it was already false.
        /// </summary>
        private void LateUpdate ()
        {
            if (bDirty)
            {
                WriteSaveDataBody ();
            }
            bDirty = false;
        }

        /// <summary>
        /// Gives true for the first call and false for every further call until 0.1 seconds of
        /// scaled time have passed, which filters repeated taps.
        /// </summary>
        public bool canDoAfterTouch ()
        {
            if (isTouched)
            {
                return false;
            }
            isTouched = true;
            StartCoroutine (TouchAfterCanDo ());
            return true;
        }

        private IEnumerator TouchAfterCanDo ()
        {
            yield return new WaitForSeconds (0.1f);
            isTouched = false;
        }

        /// <summary>
        /// Lines without a comma are chapter titles and the other lines are paragraph rows
        /// "title,file,wings", so each row needs at least three columns. A title line moves to the
        /// next chapter only if the current one already has a title; a blank line after a chapter
        /// therefore moves on and leaves an empty title, which the next real title overwrites. For
        /// example "A", "x,f1,1", "", "B" puts A with one paragraph in slot 0 and B in slot 1.
        /// </summary>
        private void initChapterInformation ()
        {
            int chapter = 0;
            int paragraph = 0;
            TextAsset asset = Resources.Load ("Data/ChapterTitle", typeof(TextAsset)) as TextAsset;
            chapterInfo = new ChapterInfo[addEpisodeNum];
            for (int i = 0; i < addEpisodeNum; i++)
            {
                chapterInfo[i] = new ChapterInfo ();
            }
            string text = asset.text.Replace ("\r\n", "\n");
            string[] lines = text.Split (new char[] { '\n' });
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].IndexOf (',') < 0)
                {
                    if (!string.IsNullOrEmpty (chapterInfo[chapter].ChapterTitle))
                    {
                        chapter++;
                        paragraph = 0;
                    }
                    // A title past the last slot stops reading, so extra chapters in the asset are
                    // ignored.
                    if (chapter >= addEpisodeNum)
                    {
                        break;
                    }
                    chapterInfo[chapter].ChapterTitle = lines[i];
                }
                else
                {
                    string[] columns = lines[i].Split (new char[] { ',' });
                    // The first eight chapters get numbered labels such as "<2-3> " for chapter
                    // index 1, paragraph index 2; later chapters get the "<EP> " label.
                    if (chapter < 8)
                    {
                        chapterInfo[chapter].ParagraphTitle.Add ("<" + (chapter + 1) + "-" + (paragraph + 1) + "> " + columns[0]);
                    }
                    else
                    {
                        chapterInfo[chapter].ParagraphTitle.Add ("<EP> " + columns[0]);
                    }
                    chapterInfo[chapter].ParagraphFile.Add (columns[1]);
                    chapterInfo[chapter].ParagraphWings.Add (columns[2]);
                    paragraph++;
                }
            }
        }

        /// <summary>
        /// Builds fresh default objects, then lets ReadFromFile overwrite them from disk; calling
        /// it again discards unsaved changes and all scene parameters.
        /// </summary>
        public void initParameters ()
        {
            Debug.Log ("start init parameters");
            nextSceneParam = new Dictionary<string, object> ();
            systemSaveData = new SystemSaveData ();
            systemSaveData.initParameters ();
            limiterItems = new LimiterItems ();
            limiterItems.initParameters ();
            gameRootData = new GameRootData ();
            gameRootData.initParameters ();
            autoSaveData = new ContinueData ();
            autoSaveData.initParameters ();
            Debug.Log ("start init parameters2");
            historyData = new HistoryData (6u, Application.persistentDataPath + HistoryDataPath);
            Debug.Log ("start init parameters3");
            // The slots must exist before ReadFromFile, which fills continueData[0..4] in place.
            continueData = new List<ContinueData> (saveSlotNum);
            for (int i = 0; i < saveSlotNum; i++)
            {
                continueData.Add (new ContinueData ());
                continueData[i].initParameters ();
            }
            itemConsumeData = new List<ItemConsumeQueue> ();
            ReadFromFile ();
            Debug.Log ("start init parameters4");
        }

        /// <summary>
        /// Removes the two save files and the history data on disk; the objects already in memory
        /// keep their values until initParameters runs again.
        /// </summary>
        public void DeleteParameters ()
        {
            string path = Application.persistentDataPath + SaveDataPath;
            if (File.Exists (path))
            {
                File.Delete (path);
            }
            path = Application.persistentDataPath + ContinueDataPath;
            if (File.Exists (path))
            {
                File.Delete (path);
            }
            historyData.DeleteAll ();
        }

        /// <summary>
        /// Reads the system file and the continue file separately; a missing file leaves the
        /// defaults, and a missing section key leaves that object unchanged.
        /// </summary>
        private void ReadFromFile ()
        {
            string text;
            Dictionary<string, object> json;
            string path = Application.persistentDataPath + SaveDataPath;
            if (File.Exists (path))
            {
                text = readTextFromBinaryFile (path);
                json = Json.Deserialize (text) as Dictionary<string, object>;
                if (json.ContainsKey ("systemSaveData"))
                {
                    systemSaveData.setDictionaryObjects (ObnedorTools.ToSimpleDictionary (json["systemSaveData"]));
                }
                if (json.ContainsKey ("limiterItems"))
                {
                    limiterItems.setDictionaryObjects (ObnedorTools.ToSimpleDictionary (json["limiterItems"]));
                }
                if (json.ContainsKey ("gameRootData"))
                {
                    gameRootData.setDictionaryObjects (ObnedorTools.ToSimpleDictionary (json["gameRootData"]));
                }
                if (json.ContainsKey ("itemConsumeData"))
                {
                    List<object> queues = ObnedorTools.ToList (json["itemConsumeData"]);
                    // The loaded queue list replaces the current one rather than being merged with
                    // it.
                    itemConsumeData = new List<ItemConsumeQueue> ();
                    foreach (object queue in queues)
                    {
                        itemConsumeData.Add (ItemConsumeQueue.Create (ObnedorTools.ToSimpleDictionary (queue)));
                    }
                }
            }
            path = Application.persistentDataPath + ContinueDataPath;
            if (File.Exists (path))
            {
                text = readTextFromBinaryFile (path);
                json = Json.Deserialize (text) as Dictionary<string, object>;
                if (json.ContainsKey ("autoSaveData"))
                {
                    autoSaveData.setDictionaryObjects (ObnedorTools.ToSimpleDictionary (json["autoSaveData"]));
                }
                if (json.ContainsKey ("continueData"))
                {
                    Dictionary<string, object> slots = ObnedorTools.ToSimpleDictionary (json["continueData"]);
                    for (int i = 0; i < saveSlotNum; i++)
                    {
                        // Slots are stored in a dictionary keyed by the slot index as a string,
                        // "0" to "4", as written by WriteSaveDataBody_B.
                        continueData[i].setDictionaryObjects (ObnedorTools.ToSimpleDictionary (slots[i.ToString ()]));
                    }
                }
                // Only the continue file decides isSaveData; the system file has no effect on it.
                isSaveData = true;
            }
            else
            {
                isSaveData = false;
            }
            DeviceConsole.Log (limiterItems.ToString ());
            DeviceConsole.Log (systemSaveData.ToString ());
        }

        public void WriteSaveData ()
        {
            bDirty = true;
        }

        /// <summary>
        /// Tries the full write up to five times, stopping at the first success. It then checks
        /// that both files exist and are non-empty, and if either is not, it makes one more attempt
        /// whose result is not checked.
        /// </summary>
        private void WriteSaveDataBody ()
        {
            for (int i = 0; i < 5; i++)
            {
                if (WriteSaveDataBody_B ())
                {
                    break;
                }
            }
            bool isValid = true;
            string path = Application.persistentDataPath + SaveDataPath;
            FileStream stream;
            if (File.Exists (path))
            {
                stream = new FileStream (path, FileMode.Open, FileAccess.Read);
                if (stream.Length <= 0L)
                {
                    isValid = false;
                }
                stream.Close ();
            }
            else
            {
                isValid = false;
            }
            path = Application.persistentDataPath + ContinueDataPath;
            if (File.Exists (path))
            {
                stream = new FileStream (path, FileMode.Open, FileAccess.Read);
                if (stream.Length <= 0L)
                {
                    isValid = false;
                }
                stream.Close ();
            }
            else
            {
                isValid = false;
            }
            if (!isValid)
            {
                WriteSaveDataBody_B ();
            }
        }

        /// <summary>
        /// Serialises the system file first and the continue file second, each with up to five
        /// attempts; if the system file fails, the continue file is not touched and false is
        /// returned.
        /// </summary>
        private bool WriteSaveDataBody_B ()
        {
            string path = Application.persistentDataPath + SaveDataPath;
            Dictionary<string, object> json = new Dictionary<string, object> ();
            json.Add ("systemSaveData", systemSaveData.getDictionaryObjects ());
            json.Add ("limiterItems", limiterItems.getDictionaryObjects ());
            json.Add ("gameRootData", gameRootData.getDictionaryObjects ());
            List<Dictionary<string, object>> queues = new List<Dictionary<string, object>> ();
            // A null list or a short slot list is rebuilt or padded with initialised entries so
            // the files always hold saveSlotNum slots.
            if (itemConsumeData == null)
            {
                itemConsumeData = new List<ItemConsumeQueue> ();
            }
            foreach (ItemConsumeQueue queue in itemConsumeData)
            {
                queues.Add (queue.ToDictionary ());
            }
            json.Add ("itemConsumeData", queues);
            string text = Json.Serialize (json);
            bool written = false;
            for (int i = 0; i < 5; i++)
            {
                written = writeBytesFromText (path, text);
                if (written)
                {
                    break;
                }
            }
            if (!written)
            {
                return false;
            }

            path = Application.persistentDataPath + ContinueDataPath;
            json = new Dictionary<string, object> ();
            json.Add ("autoSaveData", autoSaveData.getDictionaryObjects ());
            Dictionary<string, object> slots = new Dictionary<string, object> ();
            if (continueData == null)
            {
                continueData = new List<ContinueData> (saveSlotNum);
                for (int i = 0; i < saveSlotNum; i++)
                {
                    continueData.Add (new ContinueData ());
                    continueData[i].initParameters ();
                }
            }
            for (int i = 0; i < saveSlotNum; i++)
            {
                while (continueData.Count < i + 1)
                {
                    continueData.Add (new ContinueData ());
                    continueData[continueData.Count - 1].initParameters ();
                }
                slots[i.ToString ()] = continueData[i].getDictionaryObjects ();
            }
            json.Add ("continueData", slots);
            text = Json.Serialize (json);
            for (int i = 0; i < 5; i++)
            {
                written = writeBytesFromText (path, text);
                if (written)
                {
                    break;
                }
            }
            if (!written)
            {
                return false;
            }
            DeviceConsole.Log ("Written SaveFile");
            return true;
        }

        /// <summary>
        /// File layout is a four-byte big-endian version followed by masked UTF-16 text; any other
        /// version, or a missing file, gives null. For example bytes 01 00 00 00 give 1&lt;&lt;24,
        /// which matches SaveDataVersion.
        /// </summary>
        private string readTextFromBinaryFile (string path)
        {
            if (File.Exists (path))
            {
                FileStream stream = new FileStream (path, FileMode.Open, FileAccess.Read);
                byte[] data = new byte[stream.Length];
                stream.Read (data, 0, data.Length);
                stream.Close ();
                int version = (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3];
                if (version == SaveDataVersion)
                {
                    byte[] body = new byte[data.Length - 4];
                    Array.Copy (data, 4, body, 0, body.Length);
                    body = jamDecode (body);
                    return Encoding.Unicode.GetString (body);
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// The buffer is sized before jamEncode, which works in place and keeps the length, so the
        /// copy below fills it exactly.
        /// </summary>
        private bool writeBytesFromText (string path, string texts)
        {
            byte[] body = Encoding.Unicode.GetBytes (texts);
            byte[] data = new byte[body.Length + 4];
            body = jamEncode (body);
            data[0] = 1;
            data[1] = 0;
            data[2] = 0;
            data[3] = 0;
            Array.Copy (body, 0, data, 4, body.Length);
            try
            {
                // An empty target is created first because File.Replace needs an existing
                // destination file.
                if (!File.Exists (path))
                {
                    using (new FileStream (path, FileMode.Create))
                    {
                    }
                }
                // Writing to a temp file and checking it before File.Replace means a failed or
                // broken write never overwrites the previous good save; the target is then read
                // back and checked once more.
                string tempPath = path + "_temp";
                using (FileStream stream = new FileStream (tempPath, FileMode.Create))
                {
                    stream.Write (data, 0, data.Length);
                }
                FileInfo info = new FileInfo (tempPath);
                if (info.Length == 0L)
                {
                    return false;
                }
                if (!CheckSaveData (tempPath))
                {
                    return false;
                }
                File.Replace (tempPath, path, null);
                if (!CheckSaveData (path))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.Log (e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A file passes when its text deserialises into a JSON object with at least one key.
        /// </summary>
        private bool CheckSaveData (string path)
        {
            string text = readTextFromBinaryFile (path);
            if (text.Length == 0)
            {
                return false;
            }
            Dictionary<string, object> json = Json.Deserialize (text) as Dictionary<string, object>;
            if (json == null || json.Keys.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each byte is XORed with the next key byte, cycling through the key, and then the running
        /// offset is added. The offset starts at 1 and wraps as a byte, so it is 0 again at index
        /// 255; jamDecode undoes these two steps in the reverse order. The array passed in is
        /// changed and returned.
        /// </summary>
        private byte[] jamEncode (byte[] src)
        {
            byte[] key = Encoding.ASCII.GetBytes (JammerString);
            int keyIndex = 0;
            byte offset = 1;
            for (int i = 0; i < src.Length; i++)
            {
                src[i] ^= key[keyIndex];
                src[i] += offset;
                keyIndex = (keyIndex + 1) % key.Length;
                offset++;
            }
            return src;
        }

        private byte[] jamDecode (byte[] src)
        {
            byte[] key = Encoding.ASCII.GetBytes (JammerString);
            int keyIndex = 0;
            byte offset = 1;
            for (int i = 0; i < src.Length; i++)
            {
                src[i] -= offset;
                src[i] ^= key[keyIndex];
                keyIndex = (keyIndex + 1) % key.Length;
                offset++;
            }
            return src;
        }

        /// <summary>
        /// New GUIDs are drawn until one is not already used in itemConsumeData, so transaction IDs
        /// stay unique within the list; the record is only written to disk at the next save.
        /// </summary>
        public void CreateQueue (ItemConsumeQueue.QueueType type)
        {
            bool searching = true;
            while (searching)
            {
                string guid = ItemConsumeQueue.CreateGUID ();
                ItemConsumeQueue found = itemConsumeData.Find (obj => obj.transactionID == guid);
                if (found == null)
                {
                    itemConsumeData.Add (ItemConsumeQueue.Create (type, guid));
                    searching = false;
                }
            }
        }

        public void CreateEpisodeQueue (int number)
        {
            bool searching = true;
            while (searching)
            {
                string guid = ItemConsumeQueue.CreateGUID ();
                ItemConsumeQueue found = itemConsumeData.Find (obj => obj.transactionID == guid);
                if (found == null)
                {
                    itemConsumeData.Add (ItemConsumeQueue.CreateEpisode (number, guid));
                    searching = false;
                }
            }
        }

        public void CreateConvertFreeWingQueue (bool[] flags, int free_crystal)
        {
            bool searching = true;
            while (searching)
            {
                string guid = ItemConsumeQueue.CreateGUID ();
                ItemConsumeQueue found = itemConsumeData.Find (obj => obj.transactionID == guid);
                if (found == null)
                {
                    itemConsumeData.Add (ItemConsumeQueue.CreateConvertFreeWing (flags, free_crystal, guid));
                    searching = false;
                }
            }
        }

        public void CreateSetCrystalQueue (int paidnum, int freenum)
        {
            bool searching = true;
            while (searching)
            {
                string guid = ItemConsumeQueue.CreateGUID ();
                ItemConsumeQueue found = itemConsumeData.Find (obj => obj.transactionID == guid);
                if (found == null)
                {
                    itemConsumeData.Add (ItemConsumeQueue.CreateSetCrystal (paidnum, freenum, guid));
                    searching = false;
                }
            }
        }

        /// <summary>
        /// Removes the first record with that transaction ID and does nothing when none matches; it
        /// does not request a save itself.
        /// </summary>
        public void ConsumeQueue (string transaction_id)
        {
            ItemConsumeQueue found = itemConsumeData.Find (obj => obj.transactionID == transaction_id);
            if (found != null)
            {
                itemConsumeData.Remove (found);
            }
        }

        public void DeleteQueue ()
        {
            itemConsumeData = new List<ItemConsumeQueue> ();
            WriteSaveData ();
        }

        /// <summary>
        /// Takes one pocket wing and queues a pocket_wing record; with no wings left nothing
        /// changes and false is returned.
        /// </summary>
        public bool UsePocketWing ()
        {
            if (limiterItems.WingNum <= 0)
            {
                return false;
            }
            limiterItems.AddWingNum (-1);
            CreateQueue (ItemConsumeQueue.QueueType.pocket_wing);
            return true;
        }

        /// <summary>
        /// Takes the wing from stock rather than from the pocket, but queues the same pocket_wing
        /// record type.
        /// </summary>
        public bool UseStockWing ()
        {
            if (limiterItems.StockWingNum <= 0)
            {
                return false;
            }
            limiterItems.AddStockWingNum (-1);
            CreateQueue (ItemConsumeQueue.QueueType.pocket_wing);
            return true;
        }

        /// <summary>
        /// Moves at most four wings from stock to pocket. For example a stock of 6 leaves 2 in
        /// stock and adds 4 to the pocket, while a stock of 3 moves all 3.
        /// </summary>
        public bool MoveStockWingToPocket ()
        {
            if (limiterItems.StockWingNum <= 0)
            {
                return false;
            }
            int stock = limiterItems.StockWingNum;
            if (stock >= 4)
            {
                limiterItems.AddStockWingNum (-4);
                limiterItems.AddWingNum (4);
            }
            else
            {
                limiterItems.AddStockWingNum (-stock);
                limiterItems.AddWingNum (stock);
            }
            CreateQueue (ItemConsumeQueue.QueueType.move_stock_wing_to_pocket);
            return true;
        }

        /// <summary>
        /// Packs the auto save, the continue slots as an ordered list and the progress data under
        /// the JSON_KEY_* keys, which RestoreSaveDataFromDictionay expects.
        /// </summary>
        public Dictionary<string, object> CreateRestoreSaveDataDictionay ()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object> ();
            dictionary.Add (JSON_KEY_AUTOSAVEDATA, autoSaveData.getDictionaryObjects ());
            List<object> slots = new List<object> ();
            foreach (ContinueData data in continueData)
            {
                slots.Add (data.getDictionaryObjects ());
            }
            dictionary.Add (JSON_KEY_CONTINUE_SAVEDATA, slots);
            dictionary.Add (JSON_KEY_GAMEROOT_DATA, gameRootData.getDictionaryObjects ());
            return dictionary;
        }

        /// <summary>
        /// A null dictionary changes nothing. Otherwise the slots are copied in list order; entries
        /// beyond the number of local slots are ignored, and local slots beyond the list keep their
        /// current data.
        /// </summary>
        private IEnumerator RestoreSaveDataFromDictionay (Dictionary<string, object> dictionary)
        {
            if (dictionary == null)
            {
                DeviceConsole.Log ("Restore SaveData Empty");
                yield break;
            }
            DeviceConsole.Log ("Restore SaveData !!");
            autoSaveData.setDictionaryObjects (ObnedorTools.ToSimpleDictionary (dictionary[JSON_KEY_AUTOSAVEDATA]));
            List<object> slots = ObnedorTools.ToList (dictionary[JSON_KEY_CONTINUE_SAVEDATA]);
            IEnumerator<ContinueData> it = continueData.GetEnumerator ();
            foreach (object obj in slots)
            {
                if (it.MoveNext ())
                {
                    it.Current.setDictionaryObjects (ObnedorTools.ToSimpleDictionary (obj));
                }
                else
                {
                    break;
                }
            }
            gameRootData.setDictionaryObjects (ObnedorTools.ToSimpleDictionary (dictionary[JSON_KEY_GAMEROOT_DATA]));
            // Restored data may come from an older format, so the version upgrade, which also
            // requests a save, runs again.
            yield return StartCoroutine (ConvertSaveDataVersions ());
        }

        /// <summary>
        /// Copies the user fields returned by the API into the system data and limiter items, then
        /// restores any save data that came with the result.
        /// </summary>
        public IEnumerator SetDataFromAPIResult (APIUserDataResult data)
        {
            systemSaveData.UserID = data.member_id;
            systemSaveData.InviteCode = data.invite_code;
            systemSaveData.InviteeFlag = data.invitee_flg;
            systemSaveData.InvitedCount = data.invited_count;
            systemSaveData.KusanoneRank = data.kusanone_rank;
            systemSaveData.KusanoneCount = data.kusanone_count;
            systemSaveData.KusanoneRankName = data.kusanone_rankname;
            limiterItems.SetDataFromAPIResult (data);
            yield return StartCoroutine (RestoreSaveDataFromDictionay (data.restore_savedata));
        }

        /// <summary>
        /// Before top chapter 6 there is no limit. After that, passed headers plus iAdd plus pocket
        /// and stock wings must not exceed TotalUseWings: with 200 passed, 30 pocket and 20 stock
        /// wings, iAdd 3 gives 253 and is allowed, but iAdd 4 gives 254 and is refused.
        /// </summary>
        public bool canBuyWings (int iAdd)
        {
            if (gameRootData.TopChapter < 6)
            {
                return true;
            }
            int passed = gameRootData.GetAmountOfChapterHeaderPassed ();
            if (passed + iAdd + limiterItems.WingNum + limiterItems.StockWingNum > TotalUseWings)
            {
                return false;
            }
            return true;
        }

        public bool isNeedSavedataVersionup ()
        {
            return !(gameRootData.LastSaveDataVersion == gameRootData.NowSaveDataVersion);
        }

        public bool isNeedSavedataVersionupForLimiterItems ()
        {
            return !(limiterItems.LastSaveDataVersion == 2);
        }

        /// <summary>
        /// Each loop runs until its version matches. Progress data at version 1 first rebuilds
        /// flow-chart flags, and any other mismatching version jumps straight to
        /// NowSaveDataVersion. Limiter data at version 1 is converted to crystals, and any other
        /// version is set to 2 without conversion.
        /// </summary>
        public IEnumerator ConvertSaveDataVersions ()
        {
            DeviceConsole.Log ("ConvertSaveDataVersions:" + gameRootData.LastSaveDataVersion);
            while (isNeedSavedataVersionup ())
            {
                if (gameRootData.LastSaveDataVersion == 1)
                {
                    DeviceConsole.Log ("ConvertSaveDataVersions 1");
                    yield return StartCoroutine (makeFlowChartFlagFromSaveData ());
                    gameRootData.LastSaveDataVersion = 2;
                }
                else
                {
                    DeviceConsole.Log ("ConvertSaveDataVersions out");
                    gameRootData.LastSaveDataVersion = gameRootData.NowSaveDataVersion;
                }
            }
            DeviceConsole.Log ("ConvertSaveDataVersionsForLimiterItems:" + limiterItems.LastSaveDataVersion);
            while (isNeedSavedataVersionupForLimiterItems ())
            {
                if (limiterItems.LastSaveDataVersion == 1)
                {
                    DeviceConsole.Log ("ConvertSaveDataVersionsForLimiterItems 1");
                    yield return StartCoroutine (convertLimiterItems1 ());
                    limiterItems.LastSaveDataVersion = 2;
                }
                else
                {
                    DeviceConsole.Log ("ConvertSaveDataVersionsForLimiterItems out");
                    limiterItems.LastSaveDataVersion = 2;
                }
            }
            WriteSaveData ();
        }

        public bool isCompleteAllScenarioRead ()
        {
            if (gameRootData.Flags.ContainsKey (CompAllReadKey))
            {
                return true;
            }
            return false;
        }

        public void SetCompleteAllScenarioRead ()
        {
            if (!gameRootData.Flags.ContainsKey (CompAllReadKey))
            {
                gameRootData.Flags[CompAllReadKey] = "1";
            }
        }

        /// <summary>
        /// Finds the furthest progress value among the top chapter, the auto save and every slot,
        /// then for chapters 1 to 8 marks as passed each branch whose limit file lies at or before
        /// that progress, or whose limit flag is already set. Chapters whose flow chart is empty or
        /// not valid JSON are skipped.
        /// </summary>
        public IEnumerator makeFlowChartFlagFromSaveData ()
        {
            int iPioneer = getCompParamFromSaveData ();
            // Lets the first chapter try the download loader again; after one empty download the
            // rest of the loop reads only from Resources.
            resetLoadFlowChartInfoFromFlag ();
            for (int iChap = 1; iChap <= 8; iChap++)
            {
                yield return StartCoroutine (_getFlowChartInfo (iChap.ToString ()));
                if (string.IsNullOrEmpty (FlowChartInfo))
                {
                    continue;
                }
                Dictionary<string, object> jsonDic = Json.Deserialize (FlowChartInfo) as Dictionary<string, object>;
                if (jsonDic == null)
                {
                    continue;
                }
                Dictionary<string, object> chapter = ObnedorTools.ToSimpleDictionary (jsonDic["chapter"]);
                foreach (object obj in chapter.Values)
                {
                    Dictionary<string, object> parts = ObnedorTools.ToSimpleDictionary (obj);
                    if (parts.ContainsKey ("left"))
                    {
                        Dictionary<string, object> param = ObnedorTools.ToSimpleDictionary (jsonDic[parts["left"].ToString ()]);
                        Dictionary<string, object> limits = ObnedorTools.ToSimpleDictionary (param["limit"]);
                        int iPos = getCompParamFromFilename (limits["file"].ToString ());
                        if (iPos > 0 && iPos <= iPioneer)
                        {
                            setPassedFlag (param["flag"]);
                        }
                        else if (!string.IsNullOrEmpty (limits["flag"].ToString ()) && gameRootData.Flags.ContainsKey (limits["flag"].ToString ()))
                        {
                            setPassedFlag (param["flag"]);
                        }
                    }
                }
            }
            // Presence of this specific flag after the rebuild also marks all scenarios as read.
            if (gameRootData.Flags.ContainsKey ("_se_cp_8170"))
            {
                SetCompleteAllScenarioRead ();
            }
        }

        /// <summary>
        /// Sets every value of the given JSON object as a flag key with the value "1".
        /// </summary>
        private void setPassedFlag (object param)
        {
            Dictionary<string, object> flags = ObnedorTools.ToSimpleDictionary (param);
            foreach (string flag in flags.Values)
            {
                gameRootData.Flags[flag] = "1";
            }
        }

        /// <summary>
        /// Returns the largest progress value found; values that cannot be parsed count as -1 and
        /// so never win over a valid one.
        /// </summary>
        private int getCompParamFromSaveData ()
        {
            int max = getCompParamFromTopChapter ();
            int value = getCompParamFromFilename (autoSaveData.Filename);
            if (value > max)
            {
                max = value;
            }
            for (int i = 0; i < saveSlotNum; i++)
            {
                value = getCompParamFromFilename (continueData[i].Filename);
                if (value > max)
                {
                    max = value;
                }
            }
            return max;
        }

        /// <summary>
        /// A top chapter or paragraph of zero or below is raised to 1 and stored back before it is
        /// used to pick the paragraph file from chapterInfo.
        /// </summary>
        private int getCompParamFromTopChapter ()
        {
            int chapter = gameRootData.TopChapter;
            int paragraph = gameRootData.TopParagraph;
            DeviceConsole.Log ("TopChapter " + gameRootData.TopChapter);
            DeviceConsole.Log ("TopParagraph " + gameRootData.TopParagraph);
            if (chapter <= 0)
            {
                chapter = 1;
            }
            if (paragraph <= 0)
            {
                paragraph = 1;
            }
            dataManager.gameRootData.SetTopChapter (chapter, paragraph);
            string filename = chapterInfo[gameRootData.TopChapter - 1].ParagraphFile[gameRootData.TopParagraph - 1];
            DeviceConsole.Log ("TopChapter & TopParagraph is " + filename);
            return getCompParamFromFilename (filename);
        }

        /// <summary>
        /// Builds chapter * 10000 + paragraph * 10, plus 1 when the character after the three
        /// paragraph digits is not a dot. For example "cp3/sc-012.txt" gives chapter 3 and, if
        /// ObnedorTools.ToInt reads "012" as 12, 30120, while "cp3/sc-012a.txt" gives 30121. Names
        /// without "cp" or without a "/" or "-" after it give -1.
        /// </summary>
        private int getCompParamFromFilename (string filename)
        {
            if (string.IsNullOrEmpty (filename))
            {
                return -1;
            }
            int start = filename.IndexOf ("cp");
            if (start < 0)
            {
                return -1;
            }
            int end = filename.IndexOf ("/", start);
            if (end < 0)
            {
                end = filename.IndexOf ("-", start);
            }
            if (end < 0)
            {
                return -1;
            }
            // The chapter number runs from after "cp" to the first "/" after it or, failing that,
            // the first "-" after it.
            int chapter = ObnedorTools.ToInt (filename.Substring (start + 2, end - start - 2));
            // This "-" is searched from the start of the name, not from after "cp".
            start = filename.IndexOf ("-");
            if (start < 0)
            {
                return -1;
            }
            int paragraph = ObnedorTools.ToInt (filename.Substring (start + 1, 3));
            paragraph *= 10;
            string suffix = filename.Substring (start + 4, 1);
            if (suffix.CompareTo (".") != 0)
            {
                paragraph++;
            }
            return chapter * 10000 + paragraph;
        }

        /// <summary>
        /// Resets to the download area first, so each public request tries the download loader
        /// before Resources.
        /// </summary>
        public IEnumerator getFlowChartInfo (string sID)
        {
            resetLoadFlowChartInfoFromFlag ();
            yield return StartCoroutine (_getFlowChartInfo (sID));
        }

        private void resetLoadFlowChartInfoFromFlag ()
        {
            bDLarea = true;
        }

        /// <summary>
        /// Loads the flow chart that is bundled with the build, using a path under
        /// ScenarioResources.
        /// </summary>
        private void LoadFlowChartInfo (string sID)
        {
            string path = "ScenarioResources/ScriptUtility/chapter" + sID + "_flow2";
            FlowChartInfo = (Resources.Load (path, typeof(TextAsset)) as TextAsset).ToString ();
            DeviceConsole.Log ("Load From Binary Resource area:" + path);
        }

        /// <summary>
        /// Queues the download-area file and yields one frame at a time until the loader's callback
        /// fires. An empty result falls back to the bundled resource and clears bDLarea, so later
        /// calls skip the loader until it is reset.
        /// </summary>
        private IEnumerator _getFlowChartInfo (string sID)
        {
            FlowChartInfo = string.Empty;
            if (bDLarea)
            {
                bool bLoadEnd = false;
                CommonManager cm = CommonManager.GetInstance ();
                LoadTexture loader = cm.GetOptionManager<LoadTexture> ();
                string filename = "ScriptUtility/chapter" + sID + "_flow2";
                loader.Queue (filename, (string text) =>
                {
                    FlowChartInfo = text;
                    bLoadEnd = true;
                    if (!string.IsNullOrEmpty (text))
                    {
                        DeviceConsole.Log ("Load From ResourceDL area:" + filename);
                    }
                });
                while (!bLoadEnd)
                {
                    yield return null;
                }
                if (string.IsNullOrEmpty (FlowChartInfo))
                {
                    bDLarea = false;
                    LoadFlowChartInfo (sID);
                }
            }
            else
            {
                LoadFlowChartInfo (sID);
            }
        }

        /// <summary>
        /// Trailing newlines are trimmed so that no empty last row is parsed. All row costs are
        /// summed as the free crystal total, and the cost of each unlock the player already holds
        /// is subtracted, using rows 0 to 4 for the save slots and rows 5, 6 and 7 for read-back,
        /// chapter start and all episodes, so the asset needs at least eight rows. For example
        /// eight rows costing 10 each with two open slots and read-back give 80 - 30 = 50 crystals.
        /// </summary>
        private IEnumerator convertLimiterItems1 ()
        {
            string text = CrystalBonus.text.Replace ("\r\n", "\n");
            while (text.EndsWith ("\n"))
            {
                text = text.Substring (0, text.Length - 1);
            }
            string[] lines = text.Split (new char[] { '\n' });
            int len = lines.Length;
            int[] crystalCost = new int[len];
            int freeCrystalNum = 0;
            for (int i = 0; i < len; i++)
            {
                string[] param = lines[i].Split (new char[] { ',' });
                crystalCost[i] = ObnedorTools.ToInt (param[2]);
                freeCrystalNum += crystalCost[i];
            }
            bool[] openFlags = new bool[len];
            if (limiterItems.FreeWing)
            {
                for (int i = 0; i < saveSlotNum; i++)
                {
                    if (limiterItems.isOpenSaveSlot (i))
                    {
                        freeCrystalNum -= crystalCost[i];
                        limiterItems.OpenSaveSlot (i);
                        openFlags[i] = true;
                    }
                }
                if (limiterItems.ReadBack)
                {
                    freeCrystalNum -= crystalCost[5];
                    limiterItems.SetReadBack ();
                    openFlags[5] = true;
                }
                if (limiterItems.OpenChapterStart)
                {
                    freeCrystalNum -= crystalCost[6];
                    limiterItems.SetChapterStart ();
                    openFlags[6] = true;
                }
                if (limiterItems.OpenAllEpisode)
                {
                    freeCrystalNum -= crystalCost[7];
                    limiterItems.SetAllEpisode ();
                    openFlags[7] = true;
                }
            }
            else
            {
                freeCrystalNum = 0;
            }
            // The remaining crystals are stored, queued with the unlock flags for the server, and
            // saved at the end of the frame.
            limiterItems.FinishConvert1 (freeCrystalNum);
            CreateConvertFreeWingQueue (openFlags, freeCrystalNum);
            WriteSaveData ();
            yield break;
        }

        /// <summary>
        /// Ranks 1 to 5 each map to their own page and rank 6 shares the rank-5 page; any other
        /// rank gives an empty string.
        /// </summary>
        public static string GetWallpaperSite (int rank)
        {
            string url = string.Empty;
            switch (rank)
            {
            case 1:
                url = URL_Wall10;
                break;
            case 2:
                url = URL_Wall20;
                break;
            case 3:
                url = URL_Wall30;
                break;
            case 4:
                url = URL_Wall40;
                break;
            case 5:
                url = URL_Wall50;
                break;
            case 6:
                url = URL_Wall50;
                break;
            }
            return url;
        }

        public void setMaintenanceMode (bool flg = false)
        {
            bMaintenance = flg;
        }

        public bool isMaintenanceMode ()
        {
            return bMaintenance;
        }

    }

}
