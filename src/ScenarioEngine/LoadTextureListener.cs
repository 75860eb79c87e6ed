/*
 * Passes the result of a failed texture load to the configured listener method through Tell.
 */
namespace ScenarioEngine
{
    /// <summary>
    /// テクスチャのロードでエラーが起き時のイベントを受け取るリスナー
    /// </summary>
    public class LoadTextureListener : ListenerBase
    {
        public void OnLoadTextureFailure(object result)
        {
            Tell(listener, functionName, result);
        }
    }
}
