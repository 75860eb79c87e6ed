/*
 * Asks whether to spend one pocket wing. Start shows the pocket count before and after use, and
 * the unchanged stock count. OK closes without animation and Cancel with a scale animation; each
 * then passes the choice to the UseWingOperation given through InitParameter, which must be set
 * first.
 */
using UnityEngine;

namespace Obnedor
{
		public class UseWingPopup : MonoBehaviour
		{
				[SerializeField] private UILabel pocketNum; 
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
						int pocket = dataManager.limiterItems.WingNum;
						// For example, 2 pocket wings shows 2⇒1, with the new value in NGUI colour
						// tags.
						pocketNum.text = pocket.ToString() + "⇒[FF0000]" + (pocket - 1).ToString() + "[FFFFFF]";
						stockNum.text = dataManager.limiterItems.StockWingNum.ToString();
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
						UWO.YesUseWing ();
				}

				public void OnCancel ()
				{
						window.Close (UIWindow.AnimationType.Scale);
						UWO.NoUseWing ();
				}

		}
}
