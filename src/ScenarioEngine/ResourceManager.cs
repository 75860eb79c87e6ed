/*
 * Loads scenario text, images and sound, choosing how to read each one from Setting.location.
 * Initialize requires Setting to be initialized first. It fills the path fields, either from a
 * path-list file beside the executable (WindowsLocal) or from Setting's per-location path groups,
 * then loads the define file and top script. Synchronous loads store their result in the static
 * Return* buffers and also hand it to a callback. On PhoneDownload, text and texture requests are
 * queued on an Obnedor.LoadTexture option manager instead, and the result arrives later through
 * that manager. Most missing-file branches print the name on TextVRAM and yield empty text or a
 * null asset rather than throwing.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Obnedor;

namespace ScenarioEngine {
  /// <summary>
  /// テキスト/イメージリソースを各プラットフォームに合わせて読み込む
  /// </summary>
  public class ResourceManager : Singleton<ResourceManager> {
    private Texture _ReturnTextureBuffer;
    private AudioClip _ReturnAudioClip;
    private string _LoadTextFilename;
    private Action loadTextureCallBack;
    private Action loadTextCallBack;
    private static Action<string> lt;
    /// <summary>
    /// Directory prefixes: LoadTextureQueue prepends imagePath, LoadScript prepends scriptPath and
    /// LoadSound prepends soundPath. Initialize sets them, and they stay empty for locations it
    /// does not fill in.
    /// </summary>
    private string imagePath = String.Empty;
    private string scriptPath = String.Empty;
    private string firstScriptFilename = String.Empty;
    private string defineFilename = String.Empty;
    private string topScriptFilename = String.Empty;
    private string soundPath = String.Empty;
    /// <summary>
    /// Sentinel meaning no page was given. HasPage compares against it, and GetPage can return it
    /// on WindowsLocal.
    /// </summary>
    private const int DEFAULT_PAGE_INDEX = -1;
    private int page = DEFAULT_PAGE_INDEX;
    /// <summary>
    /// Define and top-script text as loaded, with every backslash turned into a forward slash.
    /// </summary>
    private string defineString = String.Empty;
    private string topScript = String.Empty;
    /// <summary>
    /// Text from the last synchronous LoadText, with CRLF normalized to LF.
    /// </summary>
    private string _ReturnTextBuffer = String.Empty;

    #region Propaties

    /// <summary>
    /// Each static property reads or writes a field on the singleton instance. The setters are
    /// private, so only this class updates the buffers.
    /// </summary>
    public static Texture ReturnTextureBuffer {
      get {
        return instance._ReturnTextureBuffer;
      }
      private set {
        instance._ReturnTextureBuffer = value;
      }
    }

    public static string ReturnTextBuffer {
      get {
        return instance._ReturnTextBuffer;
      }
      private set {
        instance._ReturnTextBuffer = value;
      }
    }

    public static AudioClip ReturnAudioClip {
      get {
        return instance._ReturnAudioClip;
      }
      private set {
        instance._ReturnAudioClip = value;
      }
    }

    /// <summary>
    /// Set only on the PhoneDownload branch of LoadText, to the requested name before its extension
    /// is stripped.
    /// </summary>
    public static string LoadTextFilename {
      get {
        return instance._LoadTextFilename;
      }
      private set {
        instance._LoadTextFilename = value;
      }
    }

    public static string AssetBundleRootPath {
      get { return Application.persistentDataPath; }
    }

    public static string AssetBundleRootOldPath {
      get { return Application.temporaryCachePath; }
    }

    #endregion

    /// <summary>
    /// Resourceマネージャの初期化
    /// </summary>
    /// <exception cref="ScenarioEngineException">Settingが初期化されていない時に送出</exception>
    public static void Initialize(Action callback) {
      if (!Setting.isInitialized) {
        throw new ScenarioEngineException("Resource manager initialization require Setting initialization!");
      }
      Debugger.Log("location in resourcemanager", Setting.location);

      // PhoneSD and unlisted locations only set soundPath. Image and script paths stay empty, so
      // later loads use the bare names.
      switch (Setting.location) {
        case Setting.DataLocation.WindowsLocal:
        string execPath = GetExecPath();
        if (File.Exists(execPath + Setting.windowPath.pathList)) {
          // On WindowsLocal, LoadText completes synchronously, so the text can be read straight
          // back from ReturnTextBuffer.
          LoadText(execPath + Setting.windowPath.pathList, null);
          string pathListBuffer = ReturnTextBuffer;
          // LoadText has already turned CRLF into LF. Lines starting with "//" are skipped, but
          // blank lines are kept and count as entries.
          string[] pathLineBuffer = pathListBuffer.Split('\n');
          List<string> pathList = new List<string>();
          foreach (string line in pathLineBuffer) {
            if (!line.StartsWith("//")) {
              pathList.Add(line);
            }
          }
          // Entries in order: image dir, script dir, define file, top script, first script, page.
          // For example "img/", "scn/", "def.txt", "top.txt", "start", "3" gives imagePath
          // execPath+"img/" and page 3. With fewer than six entries, every path stays empty.
          if (pathList.Count >= 6) {
            instance.imagePath = execPath + pathList[0];
            instance.scriptPath = execPath + pathList[1];
            instance.defineFilename = pathList[2];
            instance.topScriptFilename = pathList[3];
            instance.firstScriptFilename = pathList[4];
            // A non-numeric entry leaves the page at -1, so HasPage() then returns false.
            int parsedPage;
            if (int.TryParse(pathList[5], out parsedPage)) {
              instance.page = parsedPage;
            }
          }
          // Inside the File.Exists branch, so soundPath stays empty when the path-list file is
          // missing.
          instance.soundPath = Setting.windowPath.soundDir;
        }
        break;
        case Setting.DataLocation.PhoneResource:
        instance.firstScriptFilename = Setting.phoneResourcePath.firstScriptFilename;
        instance.scriptPath = Setting.phoneResourcePath.scriptDir;
        instance.imagePath = Setting.phoneResourcePath.imageDir;
        instance.defineFilename = Setting.phoneResourcePath.defineFilename;
        instance.topScriptFilename = Setting.phoneResourcePath.topScriptFilename;
        instance.soundPath = Setting.phoneResourcePath.soundDir;
        break;
        case Setting.DataLocation.PhoneDownload:
        instance.firstScriptFilename = Setting.phoneDownloadPath.firstScriptFilename;
        instance.scriptPath = Setting.phoneDownloadPath.scriptDir;
        instance.imagePath = Setting.phoneDownloadPath.imageDir;
        instance.defineFilename = Setting.phoneDownloadPath.defineFilename;
        instance.topScriptFilename = Setting.phoneDownloadPath.topScriptFilename;
        instance.soundPath = Setting.phoneDownloadPath.soundDir;
        break;
        case Setting.DataLocation.PhoneSD:
        instance.soundPath = Setting.phoneSDPath.soundDir;
        break;
        default:
        instance.soundPath = "Sound/";
        break;
      }
      // Runs for every location. If no path list was found, the define and top-script names are
      // empty.
      ReloadUtilityFilies(callback);
    }

    /// <summary>
    /// Both loads are issued back to back, and the caller's callback fires only from the top-script
    /// load. On synchronous locations the define load finishes first; nothing here waits for it on
    /// PhoneDownload.
    /// </summary>
    private static void ReloadUtilityFilies(Action callback) {
      LoadText(instance.defineFilename, (define) => {
        instance.defineString = define.Replace("\\", "/");
      });
      LoadText(instance.topScriptFilename, (top) => {
        instance.topScript = top.Replace("\\", "/");
        callback();
      });
    }

    /// <summary>
    /// 定義ファイルの内容を返します
    /// </summary>
    /// <returns>定義ファイルの内容</returns>
    public static string GetDefine() {
      // Empty until the define load in ReloadUtilityFilies has completed.
      return instance.defineString;
    }

    /// <summary>
    /// Topスクリプトの内容を返します
    /// </summary>
    /// <returns>TopScriptの内容</returns>
    public static string GetTopScript() {
      return instance.topScript;
    }

    /// <summary>
    /// 最初に開くファイル名を返します
    /// </summary>
    /// <returns>最初に開くファイル名。拡張子はなし!!</returns>
    public static string GetFirstScriptFilename() {
      return instance.firstScriptFilename;
    }

    /// <summary>Load テクスチャ キュー</summary>
    /// <param name="fn">Filename.</param>
    /// <param name="callback">Callback.</param>
    public static void LoadTextureQueue(string fn, Action<string, Texture> callback) {
      // Adapter that passes fn back to the caller so it can tell which request finished. cb is an
      // Action<Texture>, so the next call picks the other overload.
      Action<Texture> cb = (Texture texture) => {
        if (callback != null) callback(fn, texture);
      };
      LoadTextureQueue(fn, cb);
    }

    /// <summary>Load テクスチャ キュー</summary>
    /// <param name="fn">Filename.</param>
    /// <param name="callback">Callback.</param>
    public static void LoadTextureQueue(string fn, Action<Texture> callback) {
      // Unloads unreferenced assets and forces a full garbage collection before every texture
      // load.
      Resources.UnloadUnusedAssets();
      System.GC.Collect();
      // On PhoneSD no branch replaces this, so the callback receives this empty Texture.
      Texture texture = new Texture();
      Texture2D texture2d = new Texture2D(0, 0);

      String filename = instance.imagePath + fn;

      Debugger.Log("load texture queue. filename is", filename);

      switch (Setting.location) {
        case Setting.DataLocation.WindowsLocal:
        if (File.Exists(filename)) {
          byte[] pngBytes = System.IO.File.ReadAllBytes(filename);
          // LoadImage decodes the file bytes and resizes the 0x0 texture to fit the image.
          texture2d.LoadImage(pngBytes);
          texture = texture2d;
          texture.wrapMode = TextureWrapMode.Clamp;
        } else {
          TextVRAM.addText("File Not Found !!");
          TextVRAM.addText(getFilenameFromFullpath(fn));
          texture = null;
        }
        break;
        case Setting.DataLocation.PhoneResource:
        // First tries a Texture asset, then a TextAsset whose bytes are decoded into an ARGB32
        // texture without mipmaps. If both are missing, the callback gets null.
        texture = LoadFromResouces<Texture>(filename);
        if (texture == null) {
          TextAsset asset = LoadFromResouces<TextAsset>(filename);
          if (asset == null) {
            TextVRAM.addText("File Not Found !!");
            TextVRAM.addText(getFilenameFromFullpath(fn));
            Debugger.Log("texture file not found");
          }
          else {
            texture2d = new Texture2D(0, 0, TextureFormat.ARGB32, false);
            texture2d.LoadImage(asset.bytes);
            texture = texture2d;
            Debugger.Log("load texture from bytes data", filename);
          }
        }
        else {
          Debugger.Log("load texture", filename);
        }
        break;

        case Setting.DataLocation.PhoneSD:
        break;
        case Setting.DataLocation.PhoneDownload:
        int dotIdx = filename.LastIndexOf(".");
        // forceBytes is computed before the extension is cut. For example, "img/bg.jpg" is queued
        // as "img/bg" with forceBytes true.
        bool forceBytes = ((filename.EndsWith(".bytes")) ||
          (filename.EndsWith(".jpg")));
        if (dotIdx != -1) {
          filename = filename.Substring(0, dotIdx);
        }
        var cm = CommonManager.GetInstance();
        var lt = cm.GetOptionManager<Obnedor.LoadTexture>();
        lt.Queue(filename, callback, forceBytes);
        // Returns without invoking the callback here, because it was handed to the loader with the
        // request.
        return;
      }
      if (callback != null) {
        callback(texture);
      }
    }

    public static void LoadTextureCallbackOperation() {
      var cm = CommonManager.GetInstance();
      var lt = cm.GetOptionManager<Obnedor.LoadTexture>();
      // Copies the loader's finished texture into ReturnTextureBuffer, then runs
      // loadTextureCallBack if one is set.
      ReturnTextureBuffer = lt.texture;

      if (instance.loadTextureCallBack != null) {
        instance.loadTextureCallBack();
      }
    }

    /// <summary>
    /// Returns the text on synchronous locations. On PhoneDownload it returns an empty string,
    /// leaves ReturnTextBuffer unchanged, and delivers the text only through the callback.
    /// </summary>
    public static string LoadText(string filename, Action<string> callback) {
      Resources.UnloadUnusedAssets();
      System.GC.Collect();
      Debugger.Log("load text. filename is", filename);
      String src = String.Empty;

      switch (Setting.location) {
        case Setting.DataLocation.WindowsLocal:
        if (File.Exists(filename)) {
          // StreamReader(string) decodes as UTF-8 by default, with byte-order-mark detection.
          StreamReader reader = new StreamReader(filename);
          src = reader.ReadToEnd();
          reader.Close();
        }
        else {
          TextVRAM.addText("File Not Found !!");
          TextVRAM.addText(getFilenameFromFullpath(filename));
          src = String.Empty;
        }
        break;

        case Setting.DataLocation.PhoneResource:
        TextAsset textAsset = LoadFromResouces<TextAsset>(filename);
        src = (textAsset != null) ? textAsset.ToString() : null;
        if (src == null) {
          TextVRAM.addText("File Not Found !!");
          TextVRAM.addText(getFilenameFromFullpath(filename));
          src = String.Empty;
          Debugger.Log("text file not found!", filename);
        }
        else {
          Debugger.Log("text file is", src);
        }
        break;

        case Setting.DataLocation.PhoneDownload:
        LoadTextFilename = filename;

        int idx = filename.LastIndexOf(".");
        if (idx != -1) {
          filename = filename.Substring(0, idx);
        }

        var cm = CommonManager.GetInstance();
        var lt = cm.GetOptionManager<Obnedor.LoadTexture>();
        // Text requests go to the same Obnedor.LoadTexture option manager that textures use,
        // together with the text callback.
        lt.Queue(filename, callback);
        return String.Empty;

        // PhoneSD leaves src empty, so the callback and the return value get an empty string.
        case Setting.DataLocation.PhoneSD:
        break;
      }

      // Only CRLF pairs are replaced, so "a\r\nb" becomes "a\nb" and a lone CR stays as it is. The
      // buffer and the callback argument hold equal strings.
      ReturnTextBuffer = src.Replace("\r\n", "\n");
      string result = src.Replace("\r\n", "\n");
      if (callback != null) {
        callback(result);
      }

      return ReturnTextBuffer;
    }

    public static void LoadTextCallbackOperation() {
      var cm = CommonManager.GetInstance();
      var lt = cm.GetOptionManager<Obnedor.LoadText>();
      // Copies text from the Obnedor.LoadText option manager into ReturnTextBuffer, then runs
      // loadTextCallBack if one is set.
      ReturnTextBuffer = lt.text;

      if (instance.loadTextCallBack != null) {
        instance.loadTextCallBack();
      }
    }

    public static string LoadScript(string filename, Action<string> callback) {
      LoadText(instance.scriptPath + filename, callback);

      // On PhoneDownload this buffer still holds the previous synchronous load's text, so callers
      // there should use the callback.
      return ReturnTextBuffer;
    }

    public static AudioClip LoadSound(string fn) {
      AudioClip audioClip = new AudioClip();

      String filename = instance.soundPath + fn;

      switch (Setting.location) {
        case Setting.DataLocation.WindowsLocal:
        break;

        case Setting.DataLocation.PhoneResource:
        break;

        case Setting.DataLocation.PhoneSD:
        break;

        case Setting.DataLocation.PhoneDownload:
        break;
      }
      // Every location loads sound through Resources; the switch above changes nothing.
      audioClip = LoadFromResouces<AudioClip>(filename);
      if (audioClip == null) {
        TextVRAM.addText("File Not Found !!");
        TextVRAM.addText(getFilenameFromFullpath(fn));
      }

      ReturnAudioClip = audioClip;
      return ReturnAudioClip;
    }

    /// <summary>
    /// PageIndexが指定されているか判定する
    /// このメソッドはWindows NativeのためiPhone,iPadでは必ずfalseを返す
    /// </summary>
    /// <returns>リソースマネージャにPageIndexが設定されていたらtrue</returns>
    public static bool HasPage() {
      // True only on WindowsLocal, and only when a numeric page entry was read from the path list.
      return (Setting.location == Setting.DataLocation.WindowsLocal) &&
        (instance.page != DEFAULT_PAGE_INDEX);
    }

    /// <summary>
    /// Pageインデックスを返す
    /// このメソッドはWindows NativeのためiPhone,iPadでは必ず0を返す
    /// </summary>
    /// <returns>ページインデックス</returns>
    public static int GetPage() {
      // On WindowsLocal this returns -1 when no page was set.
      if (Setting.location == Setting.DataLocation.WindowsLocal) {
        return instance.page;
      }
      return 0;
    }

    #region private methods
    /// <summary>
    /// .exeが存在するディレクトリのパスを返す
    /// </summary>
    /// <remarks>
    /// 必ず"/"で終わります
    /// </remarks>
    /// <returns>
    /// .exeが存在するディレクトリのフルパス
    /// </returns>
    private static string GetExecPath() {
      // Appending "/../" to Application.dataPath points at the folder containing the data folder.
      return Application.dataPath + "/../";
    }

    /// <summary>
    /// The type parameter named Type hides System.Type inside this method. For example,
    /// "img/bg.png" becomes "img/bg" before Resources.Load. The as-cast yields null when the asset
    /// is missing or of another type.
    /// </summary>
    private static Type LoadFromResouces<Type>(string filename) where Type : UnityEngine.Object {
      // iPhone/iPadでは拡張子つけるとResource.Load()失敗しちゃうので
      int dotIdx = filename.LastIndexOf(".");
      if (dotIdx != -1) {
        filename = filename.Substring(0, dotIdx);
      }

      return Resources.Load(filename, typeof(Type)) as Type;
    }

    /// <summary>
    /// Returns the index of whichever of '/' or ':' appears last, or -1 when neither appears.
    /// Backslashes are not treated as separators. For example, "C:/data/bg.png" gives 7.
    /// </summary>
    private static int getLastSeparator(string fullpath) {
      int slashIndex = fullpath.LastIndexOf("/");
      int colonIndex = fullpath.LastIndexOf(":");

      int separator = 0;
      if (slashIndex > colonIndex) {
        separator = slashIndex;
      }
      else {
        separator = colonIndex;
      }
      return separator;
    }

    private static string getPathFromFullpath(string fullpath) {
      return fullpath.Substring(0, getLastSeparator(fullpath));
    }

    private static string getFilenameFromFullpath(string fullpath) {
      // With "C:/data/bg.png" this returns "bg.png". With no separator, the index is -1 and the
      // whole string comes back.
      return fullpath.Substring(getLastSeparator(fullpath) + 1);
    }
    #endregion

  }
}
