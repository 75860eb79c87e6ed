using UnityEngine;
using Obnedor;

namespace Obnedor
{

	public class SwapImage2HD : MonoBehaviour
	{
		/// <summary>
		/// Never read or written.
		/// </summary>
		private bool bSwapped;

		// Use this for initialization
		void Start()
		{

		}
		
		// Update is called once per frame
		void Update()
		{
		}

		/// <summary>
		/// Empty and never called.
		/// </summary>
		private void Swap()
		{
		}
	}
}
