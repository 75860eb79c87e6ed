using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// 文字列フィールドがシーン名であることを示す
	/// </summary>
	public class SceneNameAttribute : PropertyAttribute
	{
	}
}
