using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// BGM 再生用 AudioSource の目印
	/// </summary>
	public class BGMTag : MonoBehaviour
	{
	}
}
