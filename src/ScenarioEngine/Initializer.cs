/*
 * Prepares the engine in a fixed order. Setting is initialised first, and once ResourceManager
 * calls back, save data, autosave and layers are set up before the caller's callback runs.
 * LayerManager goes last because it builds layers from Setting.layer and the texture from
 * ResourceManager.ReturnTextureBuffer.
 */
using System;
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// シナリオエンジンを使用するために必要な初期化処理を行います。
    /// </summary>
    public sealed class Initializer
    {
        /// <summary>
        /// シナリオエンジンを使用するための初期化処理を行ないます。
        /// </summary>
        /// <param name="scenarioEngine">シナリオエンジン</param>
        /// <param name="saveNamespace">セーブデータのネームスペース</param>
        /// <param name="saveData">現在のセーブしたいデータ</param>
        /// <param name="callback">終了後に行いたい処理</param>
        public static void Initialize(ScenarioEngine scenarioEngine, string saveNamespace, SaveData.All saveData, Action callback)
        {
            Setting.Initialize();
            ResourceManager.Initialize(() =>
            {
                SaveData.Initialize(scenarioEngine.GetComponent<SaveDataListener>(), saveNamespace, saveData);
                AutosaveManager.Initialize();
                // The engine object needs a child named "RootLayer" with a Layer component;
                // otherwise Find returns null and this line throws.
                LayerManager.Initialize(scenarioEngine.transform.Find("RootLayer").gameObject.GetComponent<Layer>());
                callback();
            });
        }
    }
}
