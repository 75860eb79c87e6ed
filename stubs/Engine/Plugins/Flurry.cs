// Stand-in for the Flurry analytics plugin: FlurrySettings (the app ID, from the "FlurrySettings"
// resource; empty when none ships, so no event is logged) and UniLibInternal.FlurryWrapper, which
// prints each event.
using UnityEngine;

public class FlurrySettings : ScriptableObject
{
	public string AndroidAppID = "";

	public static string CurrentFlurryAppID
	{
		get
		{
			FlurrySettings settings = Resources.Load("FlurrySettings", typeof(FlurrySettings)) as FlurrySettings;
			return settings != null ? settings.AndroidAppID : "";
		}
	}
}

namespace UniLibInternal
{
	public static class FlurryWrapper
	{
		public static void LogEvent(string eventName)
		{
			EngineHost.Output.WriteLine("[flurry] " + eventName);
		}
	}
}
