/*
 * Forwards each ScenarioEngineException given to OnException to the configured listener object
 * through Tell.
 */
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// 発生した例外を外部のリスナーに通知します。
    /// </summary>
    public class ExceptionListener : ListenerBase
    {
        public void OnException(ScenarioEngineException e)
        {
            Tell(listener, functionName, e);
        }
    }
}
