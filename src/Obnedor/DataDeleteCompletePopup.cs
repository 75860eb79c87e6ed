using UnityEngine;

namespace Obnedor{
	public class DataDeleteCompletePopup : MonoBehaviour
	{

		private UIWindow window;

		// Use this for initialization
		void Start ()
		{
				this.window = GetComponent<UIWindow> ();
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void OnOK ()
		{
				this.window.Close ();
		}
}
}
