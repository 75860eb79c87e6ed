/*
 * OK and Cancel both just close the UIWindow, through coroutines that end at once.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
	public class RecoveryPopup : MonoBehaviour {

		UIWindow window;

		void Start () {
			window = GetComponent<UIWindow>();
		}

		// Update is called once per frame
		void Update () {
		}
		
		public IEnumerator OnOK ()
		{
			window.Close();
			yield break;
		}
		public IEnumerator OnCancel ()
		{
			window.Close();
			yield break;
		}
	}
}
