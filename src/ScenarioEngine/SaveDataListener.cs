/*
 * Notifies the configured listener method of a save-data update, sending null as the argument.
 */
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// セーブデータの更新通知を外部のリスナーに通知します。
    /// </summary>
    public class SaveDataListener : ListenerBase
    {
        public void OnSaveDataUpdate()
        {
            Tell(listener, functionName, null);
        }
    }
}
