namespace Obnedor.UniLib
{
	/// <summary>
	/// UniLib の設定（Resources/UniLibSettings）
	/// </summary>
	public class UniLibSettings : ScriptableSingletonBase<UniLibSettings>
	{
		/// <summary>
		/// 本番サーバの URL（server.php を含む）
		/// </summary>
		public string ProductionURL = string.Empty;
	}
}
