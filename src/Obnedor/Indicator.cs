/*
 * Shows a single loading indicator under the popup root and turns a stall into a forced quit. Show
 * creates the instance with its looping prefab on first use, and every call restarts the static
 * timeout clock. Update advances that clock and, once it passes the timeout, opens one error popup
 * whose right button quits the application. Stop destroys the instance; OnDestroy clears the
 * static reference and stops the platform activity indicator.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
public class Indicator : MonoBehaviour
{
		private const float TimeOutDefaultInterval = 30;
		private static float ShowInterval;
		private static float TimeOutInterval;
		private static bool bTimeOutPopup;
		private static System.Action pf;
		
		private static Indicator instance = null;
		
		private IEnumerator Start()
		{
				yield return new WaitForSeconds(0);
		}
		
		public static void Show(float timeoutInterval = TimeOutDefaultInterval)
		{
				if (instance == null) {
						Indicator indicator = ObnedorTools.CreateGameobjectWithComponent<Indicator> ();
						indicator.transform.parent = CommonManager.GetInstance ().popupRoot.transform;
						instance = indicator;
						GameObject go = ObnedorTools.CreateFromResourcePrefabInParent ("prefabs/Popup/IndicatorLoop", instance.gameObject);
						instance.transform.localScale = Vector3.one;
						go.transform.localScale = Vector3.one;
				}
				DeviceConsole.Log ("-OZ-:Indicator.Show");
				ShowInterval = 0;
				TimeOutInterval = timeoutInterval;
				bTimeOutPopup = false;
		}
		
		void Update ()
		{
				ShowInterval += Time.deltaTime;

                // bTimeOutPopup limits the error popup to one per Show; calling Show again rearms
                // it and restarts the count from zero.
                if ((ShowInterval > TimeOutInterval)&&(bTimeOutPopup == false))
				{
						bTimeOutPopup = true;
						
						TwoButtonPopup b = TwoButtonPopup.Create ();
						b.SetTexts ("エラー", "お待たせして申し訳ございません。\n\n処理が進行しないため、\nアプリを終了いたします。\n\n再度アプリを起動して下さい。");
                        b.SetButtonRight("はい", () =>
                            {
                                Application.Quit();
                            });
						
				}
		}
		
		void OnDestroy ()
		{
				//Android ActivityIndicatorの後始末
				Handheld.StopActivityIndicator ();
				if (instance == this) {
						instance = null;
				}
		}
		
		/// <summary>
		/// No effect when nothing is showing. The instance becomes null at once.
		/// </summary>
		public static void Stop ()
		{
				if (instance != null) {
						NGUITools.Destroy (instance.gameObject);
						instance = null;
				}
		}
		
		public static bool isShow ()
		{
				bool bret = false;
				if (instance != null) {
						bret = true;
				}
				return bret;
		}
}
}
