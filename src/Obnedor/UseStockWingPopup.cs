/*
 * Asks whether to spend one stock wing. Start shows the current stock and the count after use. OK
 * and Cancel close the window and hand the choice to the UseWingOperation given through
 * InitParameter, which must be set before either handler runs.
 */
using UnityEngine;

namespace Obnedor
{
		public class UseStockWingPopup : MonoBehaviour
		{
				[SerializeField] private UILabel stockNum; 

				private DataManager dataManager;
				private UseWingOperation UWO;
				private UIWindow window;


				void Awake ()
				{
						// ウインドウ
						window = GetComponent<UIWindow> ();
						dataManager = DataManager.GetDataManager ();
				}


				void Start ()
				{
						int stock = dataManager.limiterItems.StockWingNum;
						// For example, a stock of 3 shows 3⇒2, with the new value wrapped in NGUI
						// colour tags.
						stockNum.text = stock.ToString () + "⇒[FF0000]" + (stock - 1).ToString () + "[FFFFFF]";
				}


				void Update ()
				{

				}

				//-------- public 

				public void InitParameter (UseWingOperation uwo)
				{
						UWO = uwo;
				}

				//-------- obj CallBack 

				public void OnOK ()
				{
						window.Close (UIWindow.AnimationType.NoAnimation);
						UWO.YesUseStockWing ();
				}

				public void OnCancel ()
				{
						window.Close (UIWindow.AnimationType.Scale);
						UWO.NoUseStokWing ();
				}

		}
}
