/*
 * Passes the result of a failed text load to the configured listener method through Tell.
 */
namespace ScenarioEngine
{
    /// <summary>
    /// テキストファイルのロードでエラーが起き時のイベントを受け取るリスナー
    /// </summary>
    public class LoadTextListener : ListenerBase
    {
        public void OnLoadTextFailure(object result)
        {
            Tell(listener, functionName, result);
        }
    }
}
