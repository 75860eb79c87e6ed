/*
 * Forwards an OK press as an "OnPopupOK" message to the GameObject given in InitParam, so
 * InitParam must run before OK can be pressed.
 */
using UnityEngine;

namespace Obnedor
{
	public class NetConnectErrorPopup : MonoBehaviour
	{
		private GameObject	RootGO = null;
		
		//-----------------------------------------------------------------
		void Start()
		{
			
		}
		
		//-----------------------------------------------------------------
		void Update()
		{
			
		}
		//-----------------------------------------------------------------
		public void OnOK()
		{
			RootGO.SendMessage("OnPopupOK");
		}
		
		public void InitParam( GameObject sp)
		{
			RootGO = sp;
		}

	}
}
