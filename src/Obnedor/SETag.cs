using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// SE 再生用 AudioSource の目印
	/// </summary>
	public class SETag : MonoBehaviour
	{
	}
}
