/*
 * Loads one text asset from a local asset bundle and hands it over through the public text field.
 * StartLoadText refuses a new request while one is running. The coroutine reads the bundle file,
 * takes the TextAsset named after the file, unloads the bundle, then runs the callback.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Obnedor
{
public class LoadText : MonoBehaviour
{
    public string text = string.Empty;
    private string filename = string.Empty;

    private Action callback;
    private bool isLoadStarted = false;
    private WWW www;

    protected AssetBundle assetbundle { get; private set;}

    // Use this for initialization
    void Start ()
    {
    }
    
    // Update is called once per frame
    void Update ()
    {
    }
    
    public bool StartLoadText(string name, Action cb)
    {
        if (isLoadStarted)
        {
            return false;
        }
        filename = name;
        callback = cb;
        // StartCoroutine runs StartLoad up to its first yield before returning, so isLoadStarted
        // is already true when this method returns true.
        StartCoroutine(StartLoad());

        return true;
    }
    private IEnumerator StartLoad()
    {
        isLoadStarted = true;

        text = string.Empty;

        www = new WWW("file://" + ScenarioEngine.ResourceManager.AssetBundleRootPath + "/" + filename + ".unity3d");

        DeviceConsole.Log("load text file is file://" + ScenarioEngine.ResourceManager.AssetBundleRootPath + "/" + filename + ".unity3d" );
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            try
            {
                assetbundle = www.assetBundle;
            }
            catch
            {
                assetbundle = null;
            }
        }

        www.Dispose();
        www = null;

        if (assetbundle != null)
        {
            string TexObjectName = ObnedorTools.getFilenameWithoutPathAndExt(filename);
            TextAsset TA = assetbundle.LoadAsset<TextAsset>(TexObjectName);
            if (TA != null)
            {
                text = TA.text;
            }
            assetbundle.Unload(false);
        }
        assetbundle = null;
        isLoadStarted = false;

        // The callback runs on success and failure alike; because text is cleared at the start, it
        // is empty whenever the bundle or the asset in it could not be read.
        if (callback != null)
        {
            callback();
        }
    }

}

}
