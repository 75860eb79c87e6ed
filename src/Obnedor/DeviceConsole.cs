namespace Obnedor
{
	/// <summary>
	/// 端末コンソールへのログ出力（リリースビルドでも出力する）
	/// </summary>
	public static class DeviceConsole
	{
		public static void Log(object message)
		{
			UnityEngine.Debug.Log(message);
		}
	}
}
