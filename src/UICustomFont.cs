using UnityEngine;

/// <summary>
/// UICustomFontLabel 用のスプライトフォント.
/// characters[i] is drawn with spriteNames[i] from atlas.
/// </summary>
[AddComponentMenu("Obnedor/NGUIExtends/UICustomFont")]
public class UICustomFont : MonoBehaviour
{
	public UIAtlas atlas;
	public string defaultSpriteName;
	public string characters = string.Empty;
	public string[] spriteNames;

	/// <summary>
	/// 文字のスプライト名（無ければ null）
	/// </summary>
	public string GetSpriteName(char c)
	{
		int index = characters.IndexOf(c);
		if (index < 0 || spriteNames == null || index >= spriteNames.Length)
		{
			return null;
		}
		return spriteNames[index];
	}
}
