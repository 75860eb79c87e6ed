/*
 * Base class for components that forward engine events to another GameObject through SendMessage,
 * using a method name set on the component.
 */
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// リスナーのスーパークラス
    /// </summary>
    public class ListenerBase : MonoBehaviour
    {
        /// <summary>
        /// リーナの関数名
        /// </summary>
        public string functionName;

        /// <summary>
        /// リスナー
        /// </summary>
        public GameObject listener;

        protected void Tell(GameObject listener, string functionName, object data)
        {
            if (listener == null) return;
            // With no listener or no function name, the event is dropped without any message.
            if (string.IsNullOrEmpty(functionName)) return;

            // SendMessage uses its default RequireReceiver option, so a listener without a
            // matching method logs an error.
            listener.SendMessage(functionName, data);
        }
    }
}
