using UnityEngine;

/// <summary>
/// 画面サイズの判定
/// </summary>
public static class Aspect
{
	private const int FullHDWidth = 1080;
	private const float IPhone5Rate = 1136.0f / 640.0f;

	/// <summary>
	/// 横幅がフルHD（1080）より広いか
	/// </summary>
	public static bool isOverFULLHDbyWidth()
	{
		return Screen.width > FullHDWidth;
	}

	/// <summary>
	/// 縦横比が iPhone5（1136x640）より縦長か
	/// </summary>
	public static bool isOverIPHONE5byRate()
	{
		return (float)Screen.height / Screen.width > IPhone5Rate;
	}
}
