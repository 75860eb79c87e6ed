/*
 * Relays the name of an evaluated external command to the configured listener, calling Tell with
 * that string as the message argument.
 */
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// 外部コマンドによって評価されたコマンドを外部のリスナーに通知します。
    /// </summary>
    public class ExternalCommandListener : ListenerBase
    {
        public void OnExternalCommand(string commandName)
        {
            Tell(listener, functionName, commandName);
        }
    }
}
