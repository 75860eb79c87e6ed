// Stand-in for the Google Play expansion-file (OBB) downloader plugin. This device has storage
// for expansion files and none is installed: the game needs none.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	// The folder where expansion files would lie.
	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	// The main expansion file in that folder, or null when there is none.
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (!Directory.Exists(expansionFilePath)) return null;
		string[] files = Directory.GetFiles(expansionFilePath, "main.*.obb");
		return files.Length > 0 ? files[0] : null;
	}
}
