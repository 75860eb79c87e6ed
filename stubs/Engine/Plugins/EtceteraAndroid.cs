// Stand-in for the Android web view plugin: EtceteraAndroid's inline web view. Showing a page
// prints its address as "[url] <url>".
using UnityEngine;

public static class EtceteraAndroid
{
	public static void inlineWebViewShow(string url, int x, int y, int width, int height)
	{
		EngineHost.Output.WriteLine("[url] " + url);
	}

	// The shown page was only printed, so there is no view to close.
	public static void inlineWebViewClose() { }
}
