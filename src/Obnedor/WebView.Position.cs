using UnityEngine;

namespace Obnedor
{
public partial class WebView
{
	/// <summary>
	/// 画面比率の違いを吸収して、割合（0～1）の位置と大きさを画面のピクセルに変換する.
	/// The rates are taken within the largest centred area of the default aspect that fits the
	/// screen.
	/// </summary>
	private void ExchangePosition(ref Vector4 rate)
	{
		float areaWidth = Screen.width;
		float areaHeight = areaWidth * DefaultAspectHeight / DefaultAspectWidth;
		if (areaHeight > Screen.height)
		{
			areaHeight = Screen.height;
			areaWidth = areaHeight * DefaultAspectWidth / DefaultAspectHeight;
		}
		float offsetX = (Screen.width - areaWidth) / 2;
		float offsetY = (Screen.height - areaHeight) / 2;

		rate = new Vector4(offsetX + rate.x * areaWidth, offsetY + rate.y * areaHeight, rate.z * areaWidth, rate.w * areaHeight);
	}
}
}
