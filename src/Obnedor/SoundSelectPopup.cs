/*
 * Sound on/off popup where exactly one of two state objects is active. On open it matches the
 * saved systemSaveData.Sound value, and each button switches the visible state and saves the new
 * setting.
 */
using UnityEngine;

namespace Obnedor
{
	public class SoundSelectPopup : MonoBehaviour {

		[SerializeField]
		private GameObject StateON;
		[SerializeField]
		private GameObject StateOFF;
		
		private CommonManager commonManager;
		private DataManager dataManager;

		void Awake()
		{
			// Both states are hidden first, so only the one matching the saved setting ends up
			// visible.
			StateON.SetActive(false);
			StateOFF.SetActive(false);
			
			commonManager = CommonManager.GetInstance();
			dataManager = commonManager.GetOptionManager<DataManager>();

			if(dataManager.systemSaveData.Sound){
				StateON.SetActive(true);
			}else{
				StateOFF.SetActive(true);
			}
		}
		
		// Use this for initialization
		void Start ()
		{
		}

		// Update is called once per frame
		void Update ()
		{
		}
		
		public void SoundON()
		{
			StateON.SetActive(true);
			StateOFF.SetActive(false);
			dataManager.systemSaveData.setSound(true);
		}
		
		public void SoundOFF()
		{
			StateON.SetActive(false);
			StateOFF.SetActive(true);
			dataManager.systemSaveData.setSound(false);
		}
		
		public void OnClose()
		{
		}
	}
}
