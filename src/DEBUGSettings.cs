/// <summary>
/// デバッグ用の設定
/// </summary>
public static class DEBUG
{
	/// <summary>
	/// 調査用ログを出すか（デバッグビルドのみ）
	/// </summary>
	public static bool isLogPringEnabled
	{
		get { return UnityEngine.Debug.isDebugBuild; }
	}
}
