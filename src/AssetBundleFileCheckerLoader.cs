using UnityEngine;
using System.Collections;

/// <summary>
/// Runs in edit mode too, so loads can be driven from the editor; Finish then has to use
/// DestroyImmediate.
/// </summary>
[ExecuteInEditMode]
public class AssetBundleFileCheckerLoader : MonoBehaviour
{
    /// <summary>
    /// Creates a throwaway GameObject to host the coroutine, so a static caller needs no existing
    /// MonoBehaviour; the object destroys itself when done.
    /// </summary>
    public static void StartLoadText(string path, System.Action<string> callback)
    {
        GameObject go = new GameObject("TextLoader");
        AssetBundleFileCheckerLoader component = go.AddComponent<AssetBundleFileCheckerLoader>();
        component.LoadText(path, callback);
    }
    public void LoadText(string path, System.Action<string> callback)
    {
        RunRoutine(_LoadText(path, callback));
    }
    private void RunRoutine(IEnumerator routine)
    {
#if UNITY_EDITOR
        // Coroutines are not advanced outside play mode, so step the routine from the editor update loop.
        if (!Application.isPlaying)
        {
            UnityEditor.EditorApplication.CallbackFunction step = null;
            step = () =>
            {
                if (!routine.MoveNext())
                {
                    UnityEditor.EditorApplication.update -= step;
                }
            };
            UnityEditor.EditorApplication.update += step;
            return;
        }
#endif
        StartCoroutine(routine);
    }
    private IEnumerator _LoadText(string path, System.Action<string> callback)
    {
        // file://付きのURLに変換
        path = MakePath(path);
        Debug.Log("Load at:" + path);

        // AssetBundleの読み込み
        WWW www = new WWW(path);
        // Polls once per frame until the download finishes; the callback never fires before that.
        while (!www.isDone)
        {
            yield return null;
        }

        string ret = null;

        // ロード完了
        if (string.IsNullOrEmpty(www.error))
        {
            AssetBundle ab = null;
            try
            {
                ab = www.assetBundle;
                Debug.Log(ab);

                if (ab != null)
                {
                    DebugAssetBundle(ab);
                    // 名前部分を抽出
                    // 拡張子も消す
                    string name = ObnedorTools.getFilenameWithoutPathAndExt(path);

                    // The asset is looked up by the file name with no path or extension, so
                    // "dir/story.txt" must contain an asset named "story".
                    TextAsset ta = ab.LoadAsset<TextAsset>(name);
                    if (ta)
                    {
                        ret = ta.text;
                    }
                    // Unload(false) frees the bundle but keeps loaded assets alive, so the text
                    // already read stays valid.
                    ab.Unload(false);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
                ab = null;
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
        // The callback always runs, with null on a request error, a missing bundle, a missing
        // asset or an exception, so callers must handle null.
        if (callback != null)
        {
            callback(ret);
        }

        www.Dispose();
        www = null;

        // Runs after the callback, so the loader object still exists while the callback executes.
        Finish();
    }

    public static void StartLoadTexture(string path, System.Action<Texture> callback)
    {
        GameObject go = new GameObject("TextureLoader");
        AssetBundleFileCheckerLoader component = go.AddComponent<AssetBundleFileCheckerLoader>();
        component.LoadTexture(path, callback);
    }
    public void LoadTexture(string path, System.Action<Texture> callback)
    {
        RunRoutine(_LoadTexture(path, callback));
    }
    private IEnumerator _LoadTexture(string path, System.Action<Texture> callback)
    {
        // file://付きのURLに変換
        path = MakePath(path);
        Debug.Log("Load at:" + path);

        // AssetBundleの読み込み
        WWW www = new WWW(path);
        while (!www.isDone)
        {
            yield return null;
        }

        Texture ret = null;

        // ロード完了
        if (string.IsNullOrEmpty(www.error))
        {
            AssetBundle ab = null;
            try
            {
                ab = www.assetBundle;
                Debug.Log(ab);

                if (ab != null)
                {
                    DebugAssetBundle(ab);
                    // 名前部分を抽出
                    // 拡張子も消す
                    string name = ObnedorTools.getFilenameWithoutPathAndExt(path);

                    // Unload(false) below leaves this texture loaded, so the reference handed to
                    // the callback stays usable.
                    ret = ab.LoadAsset<Texture>(name);
                    ab.Unload(false);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
                ab = null;
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
        if (callback != null)
        {
            callback(ret);
        }

        www.Dispose();
        www = null;

        Finish();
    }

    /// <summary>
    /// file://付きのURLに変換し、区切り文字を/に統一
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private string MakePath(string path)
    {
        if (path.StartsWith("file://") == false)
        {
            path = "file://" + path;
        }
        path = path.Replace("\\", "/");
        return path;
    }

    /// <summary>
    /// 読み込んだAssetBundleの一覧を表示
    /// </summary>
    /// <param name="ab"></param>
    private void DebugAssetBundle(AssetBundle ab)
    {
        string[] names = ab.GetAllAssetNames();
        foreach (var name in names)
        {
            Debug.Log(name);
        }
    }

    /// <summary>
    /// 終了
    /// </summary>
    private void Finish()
    {
        // Destroy is deferred and only valid in play mode; in edit mode the object must go through
        // DestroyImmediate.
        if (Application.isPlaying)
        {
            Destroy(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }
}
