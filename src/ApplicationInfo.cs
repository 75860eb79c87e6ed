using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// アプリとリソースのバージョン情報.
/// The versions and the name of the resource file are kept in PlayerPrefs; the state of a
/// download (its version, the files still to fetch, the chapter map) is kept in that file beside
/// the downloaded data, so deleting the data ends a pending download too. An unset value reads as
/// "0.0.0" (versions) or "" (the rest).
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

	/// <summary>
	/// The file, under persistentDataPath, that holds the download state.
	/// </summary>
	public static string ResourceFiles
	{
		get { return Get("ResourceFiles", "resource_files"); }
		set { Set("ResourceFiles", value); }
	}

	public static string LoadingResourceVersion
	{
		get { return GetFromFile("LoadingResourceVersion"); }
		set { SetToFile("LoadingResourceVersion", value); }
	}

	public static string LoadingResourceList
	{
		get { return GetFromFile("LoadingResourceList"); }
		set { SetToFile("LoadingResourceList", value); }
	}

	public static string ChapterResourceList
	{
		get { return GetFromFile("ChapterResourceList"); }
		set { SetToFile("ChapterResourceList", value); }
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

	private static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, ResourceFiles); }
	}

	private static Dictionary<string, object> ReadFile()
	{
		Dictionary<string, object> values = File.Exists(FilePath) ? Obnedor.MiniJSON.Json.Deserialize(File.ReadAllText(FilePath)) as Dictionary<string, object> : null;
		return values ?? new Dictionary<string, object>();
	}

	private static string GetFromFile(string key)
	{
		object value;
		return ReadFile().TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
	}

	private static void SetToFile(string key, string value)
	{
		Dictionary<string, object> values = ReadFile();
		values[key] = value;
		File.WriteAllText(FilePath, Obnedor.MiniJSON.Json.Serialize(values));
	}
}
