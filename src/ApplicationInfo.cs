using UnityEngine;

/// <summary>
/// アプリとリソースのバージョン情報.
/// The resource values are kept in PlayerPrefs, so they hold across starts; an unset one reads
/// as "0.0.0" (versions) or "" (lists).
/// </summary>
public static class ApplicationInfo
{
	private const string KeyHeader = "ApplicationInfo.";

	public const string AppVersion = "1.0.0";

	/// <summary>
	/// 1: iPhone, 2: Android
	/// </summary>
	public static string PlatformID
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer ? "1" : "2"; }
	}

	public static string ResourceVersion
	{
		get { return Get("ResourceVersion", "0.0.0"); }
		set { Set("ResourceVersion", value); }
	}

	public static string ResourceManagingSystemVersion
	{
		get { return Get("ResourceManagingSystemVersion", "0.0.0"); }
		set { Set("ResourceManagingSystemVersion", value); }
	}

	public static string LoadingResourceVersion
	{
		get { return Get("LoadingResourceVersion", string.Empty); }
		set { Set("LoadingResourceVersion", value); }
	}

	public static string LoadingResourceList
	{
		get { return Get("LoadingResourceList", string.Empty); }
		set { Set("LoadingResourceList", value); }
	}

	public static string ChapterResourceList
	{
		get { return Get("ChapterResourceList", string.Empty); }
		set { Set("ChapterResourceList", value); }
	}

	public static string ResourceFiles
	{
		get { return Get("ResourceFiles", string.Empty); }
		set { Set("ResourceFiles", value); }
	}

	private static string Get(string key, string defaultValue)
	{
		return PlayerPrefs.HasKey(KeyHeader + key) ? PlayerPrefs.GetString(KeyHeader + key) : defaultValue;
	}

	private static void Set(string key, string value)
	{
		PlayerPrefs.SetString(KeyHeader + key, value);
		PlayerPrefs.Save();
	}
}
