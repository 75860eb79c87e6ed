// Stand-in for NGUI: Localization. The languages are the columns of the "Localization" text
// resource (CSV header: KEY,<language>,...); the chosen one is kept in PlayerPrefs.
using UnityEngine;

public static class Localization
{
	public static string[] knownLanguages
	{
		get
		{
			TextAsset csv = Resources.Load("Localization") as TextAsset;
			if (csv == null) return null;
			string[] columns = csv.text.Split('\n')[0].Trim().Split(',');
			string[] languages = new string[columns.Length - 1];
			System.Array.Copy(columns, 1, languages, 0, languages.Length);
			return languages;
		}
	}

	public static string language
	{
		get
		{
			if (PlayerPrefs.HasKey("Language")) return PlayerPrefs.GetString("Language");
			string[] languages = knownLanguages;
			return languages != null && languages.Length > 0 ? languages[0] : null;
		}
		set { PlayerPrefs.SetString("Language", value); }
	}
}
